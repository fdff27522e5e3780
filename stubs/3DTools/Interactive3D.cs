/*
 * Stand-in for the 3DTools library (interactive 2D content on 3D surfaces): InteractiveVisual3D
 * shows its Visual on its Geometry through WPF's own Viewport2DVisual3D, which also passes mouse
 * input on to that Visual, so Interactive3DDecorator has nothing left to add.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace _3DTools
{
    public class InteractiveVisual3D : ModelVisual3D
    {
        private readonly Viewport2DVisual3D surface = new Viewport2DVisual3D();

        public InteractiveVisual3D()
        {
            DiffuseMaterial material = new DiffuseMaterial(Brushes.White);
            Viewport2DVisual3D.SetIsVisualHostMaterial(material, true);
            surface.Material = material;
            Children.Add(surface);
        }

        public Visual Visual
        {
            get { return surface.Visual; }
            set { surface.Visual = value; }
        }

        public Geometry3D Geometry
        {
            get { return surface.Geometry; }
            set { surface.Geometry = value; }
        }
    }

    public class Interactive3DDecorator : Decorator
    {
    }
}

/*
 * A WPF user control that runs a web search for the typed keyword and shows the results as a 3D
 * carousel of panels. A worker thread queries Gapi's Searcher, writes up to nbres results to an
 * XML file in TEMP, and reads them back into a dictionary keyed from 1. It then hands that
 * dictionary to the UI thread, which builds one InteractiveVisual3D per result. The
 * CurrentMidIndex dependency property picks the centred panel, and every change to it re-animates
 * all panels through its callback. Two GenPreview instances replace the placeholder images,
 * alternating between odd and even keys, while clicks on the centred panel raise OnClickResult
 * with its URL from the XML file.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using _3DTools;
using System.IO;
using Gapi;
using Gapi.Search;
using System.Xml.XPath;
using System.Xml;
using GeneratePreview;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Threading;
using System.Drawing.Imaging;
using AxMOZILLACONTROLLib;
using System.Windows.Forms.Integration;

namespace AlreBex {
    /// <summary>
    /// Interaction logic for Webflow.xaml
    /// </summary>
    public partial class Webflow : System.Windows.Controls.UserControl { 

        #region Members

        /// <summary>
        /// One search result: id is its 0-based position in the XML file, while the dictionaries
        /// store it under id + 1. view is the Image shown on its panel.
        /// </summary>
        public struct Site_web {
            public int id;
            public string Url;
            public string Titre;
            public string Description;
            public System.Windows.Controls.Image view;

            public Site_web(int id, string Url, string Titre, string Description, System.Windows.Controls.Image view) {
                this.id = id;
                this.Url = Url;
                this.Titre = Titre;
                this.Description = Description;
                this.view = view;
            }

            /// <summary>
            /// Clears view only on the instance it is called on. Because this is a struct, copies
            /// held elsewhere, such as dictionary values, keep their reference.
            /// </summary>
            public void Dispose() {
                this.view = null;
            }
        }

        public delegate void ClickResultEventHandler(string url);

        /// <summary>
        /// Raised with the URL of the centred result when its panel is clicked a second time.
        /// </summary>
        public event ClickResultEventHandler OnClickResult;
        /// <summary>
        /// Raised with the keyword on every search after the first; the first search does not raise
        /// it.
        /// </summary>
        public event ClickResultEventHandler OnRefreshTitle;


        /// <summary>
        /// The two preview generators share one completion handler. modGenPreview1 ends up
        /// rendering keys 1, 3, 5… and modGenPreview2 keys 2, 4, 6…, because each one queues key +
        /// 2 when it finishes.
        /// </summary>
        GenPreview modGenPreview1 = new GenPreview();
        GenPreview modGenPreview2 = new GenPreview();

        /// <summary>
        /// Results keyed 1..n. It is replaced wholesale by LoadImageToViewport3D, and key
        /// (int)CurrentMidIndex + 1 is the centred result.
        /// </summary>
        Dictionary<int, Site_web> resu = new Dictionary<int, Site_web>();

        /// <summary>
        /// Upper bound on how many results GetSearchResultsLoop writes, further capped by the
        /// estimated result count.
        /// </summary>
        int nbres = 30;
        string path = System.Environment.GetEnvironmentVariable("TEMP");
        /// <summary>
        /// The current results file name without extension. GetSearchResultsLoop changes it to the
        /// first unused numbered name, and the click handler later reads that same file.
        /// </summary>
        string searchFile = "SelmevexSearchResults0";

        System.Windows.Controls.Image img;

        string mot_cle;
        string mot_cle_recherche;
        /// <summary>
        /// False until the first search starts, and it is never reset. It decides whether newrech
        /// tears down the previous results.
        /// </summary>
        bool etat = false;

        int nbresu = 0;

        /// <summary>
        /// Suffix counter for the results file name. It persists across searches, so each scan for
        /// a free name resumes from the last number used.
        /// </summary>
        int nbSearchFile = 0;



        /// <summary>
        /// The centred panel's 0-based position as a double. The class-private wrapper below only
        /// ever sets whole numbers, and the value starts at the type default of 0. WPF invokes the
        /// callback only when the value actually changes, so assigning the same index again does
        /// not re-layout.
        /// </summary>
        private static readonly DependencyProperty CurrentMidIndexProperty =
            DependencyProperty.Register(
            "CurrentMidIndex",
            typeof(double),
            typeof(Webflow),
            new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(CurrentMidIndexPropertyChangedCallback)));

        #endregion

        #region Constructor

        /// <summary>
        /// The generated XAML parts must exist before Inicomponent, since the handlers it wires
        /// touch named elements.
        /// </summary>
        public Webflow() {
                InitializeComponent();
                this.Inicomponent();
            }

        #endregion

        #region Public Methods

        /// <summary>
        /// Called through Dispatcher.Invoke from the search thread, because the label may only be
        /// touched on the UI thread.
        /// </summary>
        private void UpdateText(string message) {

                this.waiting.Content = message;
            }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the label's layout space while invisible.
        /// </summary>
        private void UpdateVisibility(bool val) {
                if (val == true)
                    this.waiting.Visibility = System.Windows.Visibility.Visible;
                else
                    this.waiting.Visibility = System.Windows.Visibility.Hidden;

            }

        /// <summary>
        /// Disposes both generators and empties the viewport and results, leaving the control with
        /// no panels.
        /// </summary>
        public void dispose() {
            for (int i = 0; i < resu.Count; i++) {
                resu.ElementAt(i).Value.Dispose();
            }
            if (modGenPreview1 != null) {
                this.modGenPreview1.DisposeGecko();
                this.modGenPreview1.Dispose();
            }
            if (modGenPreview2 != null) {
                this.modGenPreview2.DisposeGecko();
                this.modGenPreview2.Dispose();
            }
            this.viewport3D.Children.Clear();
            this.resu.Clear();
        }

        /// <summary>
        /// Assigning Text raises TextChanged synchronously, which copies it into mot_cle before the
        /// search reads it.
        /// </summary>
        public void NewSearch(string txt) {
                this.tarea.Text = txt;
                this.button1_Click(null,null);
            }
        #endregion

        #region MoiMeme

        /// <summary>
        /// Hooks the preview completion handler to both generators and routes wheel and key input
        /// to carousel navigation. newrech repeats the generator hookup when it replaces them.
        /// </summary>
        public void Inicomponent() {

                modGenPreview1.OnImageComplete += new GenPreview.ImageGeneratedEventHandler(changeImageInteractiveVisual3D);
                modGenPreview2.OnImageComplete += new GenPreview.ImageGeneratedEventHandler(changeImageInteractiveVisual3D);

                this.MouseWheel += Webflow_Wheel;
                this.KeyDown += Webflow_KeyDown;

            }

        /// <summary>
        /// Wheel up moves the centre left and wheel down moves it right. The centre is clamped to
        /// 0..resu.Count - 1; with 5 results it stops at 4, because 4 &gt; 5 - 2 blocks the next
        /// step.
        /// </summary>
        private void Webflow_Wheel(Object sender, System.Windows.Input.MouseWheelEventArgs e) {
                this.viewport3D.Focus();
                int delta = e.Delta;
                if (delta > 0) {
                    if (CurrentMidIndex >= 1) {
                        CurrentMidIndex-=1;
                    }
                }
                else if (delta < 0) {
                    if (CurrentMidIndex <= resu.Count -2 ) {
                        CurrentMidIndex+=1;
                    }
                }
            }

        /// <summary>
        /// Same clamped stepping as the wheel, driven by the Left and Right arrow keys.
        /// </summary>
        public void Webflow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
                if (e.Key == System.Windows.Input.Key.Left) {
                    if (CurrentMidIndex >= 1) {
                        CurrentMidIndex -=1;
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Right) {
                    if (CurrentMidIndex <= resu.Count -2 ) {
                        CurrentMidIndex+=1;
                    }
                }
            }

        /// <summary>
        /// index is the result's dictionary key (1-based), captured by the click closure. A click
        /// on the centred panel (index - 1 equals the centre) opens the current results file and
        /// raises OnClickResult with the URL at that 0-based position. A click on any other panel
        /// makes it the centre instead.
        /// </summary>
        private Visual CreateVisual(System.Windows.Controls.Image imageFile, int index) {

                //création du border et ajout dans interactiveVisual3D.Visual          
                Border innerBorder = new Border();
                innerBorder.BorderBrush = System.Windows.Media.Brushes.Black;
                innerBorder.Child = imageFile;


                imageFile.MouseDown += delegate(Object sender, System.Windows.Input.MouseButtonEventArgs e) {
                    if (index - 1 == CurrentMidIndex) {
                        XmlDocument docXml = new XmlDocument();
                        docXml.XmlResolver = null;
                        docXml.Load(path + "\\" + searchFile + ".xml");
                        clickResult(getURL(Convert.ToInt32(CurrentMidIndex), docXml));
                    }
                    else {
                        CurrentMidIndex = index - 1;
                    }
                    // Marks the click handled so it does not keep routing to other handlers.
                    e.Handled = true;
                };

                return innerBorder;
            }

        /// <summary>
        /// A 2x2 square in the XY plane centred on the origin. Both triangles wind
        /// counter-clockwise when seen from +Z, so that side is the front. Texture (0,0) sits at
        /// the top-left corner (-1,1), so the image appears upright.
        /// </summary>
        private Geometry3D CreateGeometry3D() {

                MeshGeometry3D g = new MeshGeometry3D();

                // positions
                g.Positions = new Point3DCollection();
                g.Positions.Add(new Point3D(-1, 1, 0));
                g.Positions.Add(new Point3D(-1, -1, 0));
                g.Positions.Add(new Point3D(1, -1, 0));
                g.Positions.Add(new Point3D(1, 1, 0));

                //indices of positions
                g.TriangleIndices = new Int32Collection();
                g.TriangleIndices.Add(0);
                g.TriangleIndices.Add(1);
                g.TriangleIndices.Add(2);
                g.TriangleIndices.Add(0);
                g.TriangleIndices.Add(2);
                g.TriangleIndices.Add(3);

                //texture coordinates
                g.TextureCoordinates = new System.Windows.Media.PointCollection();
                g.TextureCoordinates.Add(new System.Windows.Point(0, 0));
                g.TextureCoordinates.Add(new System.Windows.Point(0, 1));
                g.TextureCoordinates.Add(new System.Windows.Point(1, 1));
                g.TextureCoordinates.Add(new System.Windows.Point(1, 0));

                return g;
            }

        /// <summary>
        /// Assembles one panel from the image's visual, the shared square mesh and a fresh
        /// rotate-then-translate transform.
        /// </summary>
        private InteractiveVisual3D CreateInteractiveVisual3D(System.Windows.Controls.Image imageFile, int index) {

                InteractiveVisual3D interactiveVisual3D = new InteractiveVisual3D();
                interactiveVisual3D.Visual = CreateVisual(imageFile, index);
                interactiveVisual3D.Geometry = CreateGeometry3D();
                interactiveVisual3D.Transform = CreateEmptyTransform3DGroup();

                return interactiveVisual3D;
            }

        /// <summary>
        /// The child order is fixed: the rotation must stay at index 0 and the translation at index
        /// 1, because ReLayoutInteractiveVisual3D animates them through property paths that name
        /// those indices. The Y-axis rotation comes first, so a panel turns about its own centre
        /// before it is moved.
        /// </summary>
        private Transform3DGroup CreateEmptyTransform3DGroup() {

                Transform3DGroup t = new Transform3DGroup();

                // RotateTransform3D (child for index:0)                  
                RotateTransform3D rotateTransform3D = new RotateTransform3D();
                rotateTransform3D.Rotation = new AxisAngleRotation3D(new Vector3D(0, 1, 0), 0);
                t.Children.Add(rotateTransform3D);

                // Translate (child for index:1)
                TranslateTransform3D move3d = new TranslateTransform3D();
                t.Children.Add(move3d);

                return t;
            }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke. Panels are appended in the dictionary's
        /// enumeration order, and their layout position comes from that child order, while each
        /// click handler uses the key. The two only line up when keys enumerate ascending.
        /// </summary>
        private void LoadImageToViewport3D(Dictionary<int, Site_web> res) {
                if (res == null)
                    return;

                resu = res;

                // item.Key is passed as the panel's index, so CreateVisual's click test compares
                // key - 1 with the 0-based centre.
                foreach (var item in res) {
                    InteractiveVisual3D interactiveVisual3D = CreateInteractiveVisual3D(item.Value.view, item.Key);
                    viewport3D.Children.Add(interactiveVisual3D);
                }

                ReLayoutInteractiveVisual3D();
            }

        /// <summary>
        /// Places a panel by its signed distance d from the centre. Side panels turn 55 degrees
        /// toward the middle, sit 1 unit further back per step, and are spaced 1 apart beyond a gap
        /// of 2. For example, with centre 2: position 3 gives d = 1, angle -55, X 2, Z -1; position
        /// 5 gives d = 3, X 4, Z -3; position 0 gives d = -2, angle 55, X -3, Z -2.
        /// </summary>
        private void GetTransformOfInteractiveVisual3D(int positiondsindex, double milieuIndex,
                            out double angle, out double offsetX, out double offsetZ, out double offsetY) {

                double posstatindex = positiondsindex - milieuIndex;

                offsetY = 0;
                angle = 0;

                if (posstatindex < 0) {
                    angle = 55;
                }
                else if (posstatindex > 0) {
                    angle = -55;
                }

                offsetX = 0;
                if (Math.Abs(posstatindex) <= 1) {
                    offsetX = posstatindex * 2;
                }

                else if (posstatindex != 0) {
                    offsetX = posstatindex * 1 + (posstatindex > 0 ? 1 : -1);
                }

                offsetZ = Math.Abs(posstatindex) * -1;

                // The centred panel is pulled forward to Z 4.5 and lowered slightly, overriding
                // the Z computed above.
                if (posstatindex == 0) {
                    offsetY = -0.3;
                    offsetZ = 4.5;
                }
            }

        /// <summary>
        /// Animates every panel over 0.3 s to its place relative to the current centre. Children
        /// that are not InteractiveVisual3D are skipped and do not advance the position counter.
        /// </summary>
        private void ReLayoutInteractiveVisual3D() {
                int index = 0;
                for (int i = 0; i < viewport3D.Children.Count; i++) {
                    InteractiveVisual3D interactiveVisual3D = viewport3D.Children[i] as InteractiveVisual3D;
                    if (interactiveVisual3D != null) {
                        double angle, offsetX, offsetZ, offsetY;
                        GetTransformOfInteractiveVisual3D(index++, CurrentMidIndex, out angle, out offsetX, out offsetZ, out offsetY);

                        // A fresh NameScope each pass lets the same name "iv3d" be registered
                        // again for the next panel; registering a duplicate name in one scope
                        // would throw. Begin resolves the name immediately, so each storyboard
                        // keeps its own panel.
                        NameScope.SetNameScope(this, new NameScope());
                        RegisterName("iv3d", interactiveVisual3D);

                        ///AxisAngleRotation3D
                        Duration duration = new Duration(TimeSpan.FromSeconds(0.3));
                        DoubleAnimation doubleanimation1 = new DoubleAnimation(angle, duration);
                        DoubleAnimation doubleanimation2 = new DoubleAnimation(offsetX, duration);
                        DoubleAnimation doubleanimation3 = new DoubleAnimation(offsetY, duration);
                        DoubleAnimation doubleanimation4 = new DoubleAnimation(offsetZ, duration);

                        //storyboard 
                        Storyboard storyboard = new Storyboard();
                        storyboard.Children.Add(doubleanimation1);
                        storyboard.Children.Add(doubleanimation2);
                        storyboard.Children.Add(doubleanimation3);
                        storyboard.Children.Add(doubleanimation4);

                        Storyboard.SetTargetName(doubleanimation1, "iv3d");
                        Storyboard.SetTargetName(doubleanimation2, "iv3d");
                        Storyboard.SetTargetName(doubleanimation3, "iv3d");
                        Storyboard.SetTargetName(doubleanimation4, "iv3d");

                        Storyboard.SetTargetProperty(doubleanimation1,
                            new PropertyPath("(ModelVisual3D.Transform).(Transform3DGroup.Children)[0].(RotateTransform3D.Rotation).(AxisAngleRotation3D.Angle)"));

                        Storyboard.SetTargetProperty(doubleanimation2,
                               new PropertyPath("(ModelVisual3D.Transform).(Transform3DGroup.Children)[1].(TranslateTransform3D.OffsetX)"));
                        Storyboard.SetTargetProperty(doubleanimation3,
                               new PropertyPath("(ModelVisual3D.Transform).(Transform3DGroup.Children)[1].(TranslateTransform3D.OffsetY)"));
                        Storyboard.SetTargetProperty(doubleanimation4,
                               new PropertyPath("(ModelVisual3D.Transform).(Transform3DGroup.Children)[1].(TranslateTransform3D.OffsetZ)"));

                        storyboard.Begin(this);
                        // Keys are 1-based, so centre 0 shows resu[1]. The text is reassigned on
                        // every pass with the same value, and the line is never reached when there
                        // are no panels.
                        int j = (int)CurrentMidIndex + 1;
                        this.titre.Text = resu[j].Titre;
                        this.desc.Text = resu[j].Description;
                    }
                }
            }

        /// <summary>
        /// Preview completion handler: id is the result key. The panel is looked up by child index
        /// id, which matches only while exactly one other child, mv3D after a new search, precedes
        /// the panels. It then asks the same generator for key id + 2, so each generator walks its
        /// own odd or even chain until a key is missing.
        /// </summary>
        private void changeImageInteractiveVisual3D(GenPreview gen, System.Windows.Controls.Image imageFile, int id) {

                this.WebFlow.Focus();

                InteractiveVisual3D interactiveVisual3D = viewport3D.Children[id] as InteractiveVisual3D;
                interactiveVisual3D.Visual = CreateVisual(imageFile, id);
                if (resu.ContainsKey(id + 2))
                    gen.ObtainPreview(resu[id + 2].Url, id + 2);
            }

        /// <summary>
        /// Static DP callback: every change of CurrentMidIndex re-animates all panels and refreshes
        /// the title and description.
        /// </summary>
        private static void CurrentMidIndexPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs arg) {
                Webflow c3Dvs = sender as Webflow;

                if (c3Dvs != null) {
                    c3Dvs.ReLayoutInteractiveVisual3D();
                }
            }
        #endregion


        #region Properties

        private double CurrentMidIndex {
                get {
                    return (double)GetValue(CurrentMidIndexProperty);
                }
                set {
                    SetValue(CurrentMidIndexProperty, value);
                }
            }

        #endregion


        /// <summary>
        /// Also called directly with null arguments by NewSearch and titre_KeyDown; neither value
        /// is read.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e) {
                newrech();
            }

        /// <summary>
        /// Only one branch runs per call, since the first branch leaves etat true. A repeat search
        /// resets the centre while the old results are still loaded, replaces both generators and
        /// rewires their handler. It then empties the viewport except for mv3D and the results
        /// before starting the new search.
        /// </summary>
        private void newrech() {
            if (etat) {

                CurrentMidIndex = 0;
                modGenPreview1.Dispose();
                modGenPreview2.Dispose();
                modGenPreview1 = new GenPreview();
                modGenPreview2 = new GenPreview();
                modGenPreview1.OnImageComplete += new GenPreview.ImageGeneratedEventHandler(changeImageInteractiveVisual3D);
                modGenPreview2.OnImageComplete += new GenPreview.ImageGeneratedEventHandler(changeImageInteractiveVisual3D);

                // Re-adding mv3D first puts it at child index 0, which is what lets
                // changeImageInteractiveVisual3D find a key's panel at the same child index.
                viewport3D.Children.Clear();
                viewport3D.Children.Add(mv3D);
                resu.Clear();
                getResu(mot_cle);
                if (this.OnRefreshTitle != null) {
                    this.OnRefreshTitle(mot_cle);
                }
            }
            if (!etat) {
                getResu(mot_cle);
                etat = true;
            }
        }

        private void tarea_TextChanged(object sender, TextChangedEventArgs e) {
            mot_cle = tarea.Text;
        }

        private void clickResult(string url) {
            if (this.OnClickResult != null) {
                this.OnClickResult(url);
            }
        }

        /// <summary>
        /// Each call creates a new Image holding the built-in placeholder bitmap, shown until a
        /// preview replaces it. It must run on the UI thread, which is why getInfos calls it
        /// through the Dispatcher.
        /// </summary>
        private System.Windows.Controls.Image creimg() {

            this.img = new System.Windows.Controls.Image();
            System.Drawing.Bitmap source = AlreBex.Properties.Resources.defimg;

            this.img.Source = loadBitmap(source);
            return this.img;

        }

        /// <summary>
        /// Returns the InnerXml of the idRecherche-th url element (0-based), or "" when out of
        /// range. InnerXml gives markup, so characters escaped on write, such as &amp; stored as
        /// &amp;amp;, come back escaped.
        /// </summary>
        private string getURL(int idRecherche, XmlDocument docXml) {
            string url = "";
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("url");
            for (int j = 0; j < nNodes.Count; j++) {
                if (j == idRecherche) {
                    url = nNodes[j].InnerXml;
                }
            }
            return url;
        }

        /// <summary>
        /// Same lookup for the idRecherche-th titre element; the local is named url but holds the
        /// title.
        /// </summary>
        private string getTitre(int idRecherche, XmlDocument docXml) {
            string url = "";
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("titre");
            for (int j = 0; j < nNodes.Count; j++) {
                if (j == idRecherche) {
                    url = nNodes[j].InnerXml;
                }
            }
            return url;
        }

        /// <summary>
        /// Same lookup for the idRecherche-th description element.
        /// </summary>
        private string getDescription(int idRecherche, XmlDocument docXml) {
            string desc = "";
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("description");
            for (int j = 0; j < nNodes.Count; j++) {
                if (j == idRecherche) {
                    desc = nNodes[j].InnerXml;
                }
            }
            return desc;
        }

        /// <summary>
        /// Copies the GDI bitmap into a WPF BitmapSource at its own size, through an HBITMAP.
        /// </summary>
        private static BitmapSource loadBitmap(System.Drawing.Bitmap source) {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                          source.GetHbitmap(),
                          IntPtr.Zero,
                          Int32Rect.Empty,
                          BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Runs on the search thread and rebuilds results from the XML file just written: node j -
        /// 1 becomes key j. Each getter rescans the node list, so the cost grows with the square of
        /// the result count. Images are created on the UI thread through a blocking
        /// Dispatcher.Invoke.
        /// </summary>
        private void getInfos(Dictionary<int, Site_web> tab_gen) {
            string docPath = path + "\\" + searchFile + ".xml";
            XmlDocument docXml = new XmlDocument();
            docXml.XmlResolver = null;
            docXml.Load(docPath);
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("url");
            nbresu = nNodes.Count;
            for (int j = 1; j <= nNodes.Count; j++) {
                Webflow.Site_web k = new Webflow.Site_web(j - 1, getURL(j - 1, docXml), getTitre(j - 1, docXml), getDescription(j - 1, docXml),
                    (System.Windows.Controls.Image)Dispatcher.Invoke(new UpdateCreimgCallback(creimg), null));
                tab_gen.Add(j, k);
            }
        }

        /// <summary>
        /// An empty keyword starts nothing and leaves the previous state as it is. The keyword is
        /// copied into mot_cle_recherche before Start, so the thread reads the value current at
        /// launch.
        /// </summary>
        private void getResu(string mot_cle) {
            if (mot_cle.Length > 0) {
                Thread thread = new Thread(new ThreadStart(GetSearchResultsLoop));
                this.mot_cle_recherche = mot_cle;
                thread.Start();
            }
        }

        /// <summary>
        /// Typed delegates that let the search thread hand these calls to the UI dispatcher.
        /// </summary>
        delegate System.Windows.Controls.Image UpdateCreimgCallback();
        delegate void UpdateTextCallback(string message);
        delegate void UpdateViewport3DCallback(System.Collections.Generic.Dictionary<int, Webflow.Site_web> res);
        delegate void UpdateVisibilityCallback(bool val);

        /// <summary>
        /// Runs on the worker thread. It shows the waiting label, picks the first free results file
        /// name, writes the results to it, then loads them and passes them to the UI thread. After
        /// that it starts previews for keys 1 and 2, or shows a no-result message when there are
        /// none.
        /// </summary>
        private void GetSearchResultsLoop() {
            int i = 0;   // nombre de resultats par source

            // threading
            Dispatcher.Invoke(new UpdateTextCallback(this.UpdateText), ". . . recherche en cours . . .");
            Dispatcher.Invoke(new UpdateVisibilityCallback(this.UpdateVisibility), true);

            // Example: if files 0 and 1 already exist, the counter ends at 2 and this search
            // writes SelmevexSearchResults2.xml.
            while (System.IO.File.Exists(path + "\\" + searchFile + ".xml"))
            {
                nbSearchFile++;
                searchFile = "SelmevexSearchResults" + nbSearchFile.ToString();
            }

            // creation et chargement du fichier xml
            XmlTextWriter myXmlDoc = new XmlTextWriter(path + "\\" + searchFile + ".xml", Encoding.UTF8);
            myXmlDoc.Formatting = Formatting.Indented;
            myXmlDoc.WriteStartDocument();
            myXmlDoc.WriteStartElement("listeresultat");
            WebSearchOptions optionweb = new WebSearchOptions();
            // Restricts the search to the language code "lang_fr"; i is 0 here, so the first
            // request starts at offset 0.
            optionweb.LRestrict = "lang_fr";
            SearchResults results = Searcher.Search(optionweb, mot_cle_recherche, i);
            int tot = (int)results.EstimatedResultCount;
            int option = 0;
            // recuperation des url dans google 
            for (; i < nbres && i < tot; i++) {
                // results.Pages holds page start offsets. When i reaches the next page's start,
                // that page is fetched and items are indexed relative to it. For example, with
                // pages [0, 4, 8], i = 4 switches to page 1 and reads Items[0].
                if (option + 1 < results.Pages.Length && i == results.Pages[option + 1] && i > 0) // gère les pages de recherches
                {
                    option = option + 1;
                    results = Searcher.Search(optionweb, mot_cle_recherche, results.Pages[option]);
                }
                myXmlDoc.WriteStartElement("ResultSearch");
                // The id attribute is the 0-based result number, matching the order in which
                // getURL and the others count elements.
                myXmlDoc.WriteAttributeString("id", i.ToString());
                // mise en forme et écriture dans le fichier xml
                myXmlDoc.WriteStartElement("url");
                myXmlDoc.WriteString(results.Items[i - results.Pages[option]].Url);
                myXmlDoc.WriteEndElement();
                // nettoyage des résultats texte brut récupéré via Gapi
                // on commence par le tittre
                myXmlDoc.WriteStartElement("titre");
                String titre = results.Items[i - results.Pages[option]].Title;
                // Strips underline, bold and italic tags in both letter cases and turns three
                // entities into plain characters. For example, "<b>Paris</b> &middot; Guide"
                // becomes "Paris | Guide". WriteString then escapes whatever remains.
                titre = titre.Replace("<u>", "");
                titre = titre.Replace("</u>", "");
                titre = titre.Replace("<U>", "");
                titre = titre.Replace("</U>", "");
                titre = titre.Replace("<b>", "");
                titre = titre.Replace("</b>", "");
                titre = titre.Replace("<B>", "");
                titre = titre.Replace("</B>", "");
                titre = titre.Replace("<i>", "");
                titre = titre.Replace("</i>", "");
                titre = titre.Replace("<I>", "");
                titre = titre.Replace("</I>", "");
                titre = titre.Replace("&#39;", "'");
                titre = titre.Replace("&quot;", "\"");
                titre = titre.Replace("&middot;", "|");
                myXmlDoc.WriteString(titre);
                myXmlDoc.WriteEndElement();
                // la description
                myXmlDoc.WriteStartElement("description");
                String description = results.Items[i - results.Pages[option]].Content;
                // The description gets the same cleanup as the title.
                description = description.Replace("<u>", "");
                description = description.Replace("</u>", "");
                description = description.Replace("<U>", "");
                description = description.Replace("</U>", "");
                description = description.Replace("<b>", "");
                description = description.Replace("</b>", "");
                description = description.Replace("<B>", "");
                description = description.Replace("</B>", "");
                description = description.Replace("<i>", "");
                description = description.Replace("</i>", "");
                description = description.Replace("<I>", "");
                description = description.Replace("</I>", "");
                description = description.Replace("&#39;", "'");
                description = description.Replace("&quot;", "\"");
                description = description.Replace("&middot;", "|");
                myXmlDoc.WriteString(description);
                myXmlDoc.WriteEndElement();

                myXmlDoc.WriteEndElement();
            }
            myXmlDoc.WriteEndElement();
            myXmlDoc.Close();

            Dictionary<int, Site_web> res = new Dictionary<int, Site_web>();
            getInfos(res);

            // Invoke blocks until the UI thread has replaced resu and built the panels, so the
            // checks below see the new results.
            Dispatcher.Invoke(new UpdateViewport3DCallback(this.LoadImageToViewport3D), res);

            if (resu.Count() > 0) {
                // Starts the two preview chains on keys 1 and 2; each completion then queues key +
                // 2 on the same generator.
                modGenPreview1.ObtainPreview(resu[1].Url, 1);
                if (resu.Count() > 1)
                {
                    modGenPreview2.ObtainPreview(resu[2].Url, 2);
                }
                Dispatcher.Invoke(new UpdateVisibilityCallback(this.UpdateVisibility), false);
                return;
            }
            // The waiting label stays visible to carry this message.
            Dispatcher.Invoke(new UpdateTextCallback(this.UpdateText), "Aucun résultat !");
        }

        /// <summary>
        /// Enter starts a search with the current keyword.
        /// </summary>
        private void titre_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Enter) {
                button1_Click(null, null);
            }
        }

    }

    /// <summary>
    /// A Webflow subclass with its own public lookups and image loader. genapercu reads
    /// recherche.xml from TEMP and adds 99 entries, j = 1..99, keyed by the Site_web value. Because
    /// j is used as a 0-based node index, node 0 is never read, and positions past the last node
    /// get empty strings.
    /// </summary>
    internal class Parse_Recherche : Webflow {

        private System.Windows.Controls.Image img;

        /// <summary>
        /// Ignores both arguments and returns a new Image loaded from a fixed file path.
        /// </summary>
        public System.Windows.Controls.Image creimg(int idRecherche, System.Xml.XmlDocument docXml) {
            this.img = new System.Windows.Controls.Image();
            System.Drawing.Bitmap source = new System.Drawing.Bitmap("C:\\Documents and Settings\\user\\Mes documents\\Mes images\\default.jpg");
            this.img.Source = loadBitmap(source);
            return this.img;
        }

        /// <summary>
        /// Returns the InnerXml of the idRecherche-th url element (0-based), or "" if none.
        /// </summary>
        public string getURL(int idRecherche, System.Xml.XmlDocument docXml) {
            string url = "";
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("url");
            for (int j = 0; j < nNodes.Count; j++) {
                if (j == idRecherche) {
                    url = nNodes[j].InnerXml;
                }
            }
            return url;
        }

        /// <summary>
        /// Returns the InnerXml of the idRecherche-th titre element (0-based), or "" if none.
        /// </summary>
        public string getTitre(int idRecherche, System.Xml.XmlDocument docXml) {
            string titre = "";
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("titre");
            for (int j = 0; j < nNodes.Count; j++) {
                if (j == idRecherche) {
                    titre = nNodes[j].InnerXml;
                }
            }
            return titre;
        }

        /// <summary>
        /// Returns the InnerXml of the idRecherche-th description element (0-based), or "" if none.
        /// </summary>
        public string getDescription(int idRecherche, System.Xml.XmlDocument docXml) {
            string desc = "";
            XmlElement root = docXml.DocumentElement;
            XmlNodeList nNodes = root.GetElementsByTagName("description");
            for (int j = 0; j < nNodes.Count; j++) {
                if (j == idRecherche) {
                    desc = nNodes[j].InnerXml;
                }
            }
            return desc;
        }

        private static BitmapSource loadBitmap(System.Drawing.Bitmap source) {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                          source.GetHbitmap(),
                          IntPtr.Zero,
                          Int32Rect.Empty,
                          BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// The dictionary maps each result to j. Each entry holds a new Image, and struct equality
        /// compares that reference too, so no two keys are equal and Add does not fail on
        /// duplicates.
        /// </summary>
        public void genapercu(Dictionary<Webflow.Site_web, int> tab_gen) {
            string tempPath = System.Environment.GetEnvironmentVariable("TEMP");
            string docPath = tempPath + "\\recherche.xml";
            XmlDocument docXml = new XmlDocument();
            docXml.XmlResolver = null;
            docXml.Load(docPath);
            for (int j = 1; j < 100; j++) {
                Webflow.Site_web k = new Webflow.Site_web(j, getURL(j, docXml), getTitre(j, docXml), getDescription(j, docXml), creimg(j, docXml));
                tab_gen.Add(k, j);
            }
        }
    }
}

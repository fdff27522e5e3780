/*
 * Stand-in for the embedded browser ActiveX control (AxMOZILLACONTROLLib). It renders no page:
 * it keeps the address, a back/forward list, paints the current address as text and raises the
 * control's navigation events the way the real control does, the completion events later on the
 * thread that created it. NewWindow2 and OnQuit come only from page content, so they are never
 * raised here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AxMOZILLACONTROLLib
{
    public class DWebBrowserEvents2_BeforeNavigate2Event
    {
        public object uRL;
    }
    public class DWebBrowserEvents2_NavigateComplete2Event { }
    public class DWebBrowserEvents2_TitleChangeEvent { }
    public class DWebBrowserEvents2_DocumentCompleteEvent
    {
        public object pDisp;
    }
    public class DWebBrowserEvents2_NewWindow2Event
    {
        public object ppDisp;
    }

    public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler(object sender, DWebBrowserEvents2_BeforeNavigate2Event e);
    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object sender, DWebBrowserEvents2_NavigateComplete2Event e);
    public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object sender, DWebBrowserEvents2_DocumentCompleteEvent e);
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

    public class AxMozillaBrowser : Control, ISupportInitialize
    {
        private readonly SynchronizationContext context;
        private readonly List<string> entries = new List<string>();
        private int current = -1;
        /// <summary>
        /// Raised at each Stop, so completion events posted before it are dropped.
        /// </summary>
        private int generation;

        public AxMozillaBrowser()
        {
            context = SynchronizationContext.Current;
            LocationURL = "";
            LocationName = "";
        }

        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
        public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
        public event EventHandler OnQuit;

        /// <summary>
        /// Only stored in this stub; on the real wrapper, which derives from AxHost, OcxState
        /// carries the control's saved state into the ActiveX control.
        /// </summary>
        public AxHost.State OcxState { get; set; }
        /// <summary>
        /// Ignored in this stub; on the real control, true stops it from showing its own dialog
        /// boxes.
        /// </summary>
        public bool Silent { get; set; }
        public string LocationURL { get; private set; }
        public string LocationName { get; private set; }
        public object Application { get { return this; } }

        public void BeginInit() { }
        public void EndInit() { }

        public void Navigate(string url)
        {
            if (current + 1 < entries.Count)
                entries.RemoveRange(current + 1, entries.Count - current - 1);
            entries.Add(url);
            current = entries.Count - 1;
            Load(url);
        }

        public void GoBack()
        {
            if (current > 0)
                Load(entries[--current]);
        }

        public void GoForward()
        {
            if (current + 1 < entries.Count)
                Load(entries[++current]);
        }

        public new void Refresh()
        {
            if (current >= 0)
                Load(entries[current]);
        }

        public void Stop()
        {
            Interlocked.Increment(ref generation);
        }

        private void Load(string url)
        {
            if (BeforeNavigate2 != null)
                BeforeNavigate2(this, new DWebBrowserEvents2_BeforeNavigate2Event { uRL = url });
            LocationURL = url;
            LocationName = url;
            int loading = generation;
            SendOrPostCallback complete = delegate
            {
                // A disposed control raises nothing more.
                if (loading != generation || IsDisposed)
                    return;
                Invalidate();
                if (NavigateComplete2 != null)
                    NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event());
                if (TitleChange != null)
                    TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent());
                if (DocumentComplete != null)
                    DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent { pDisp = Application });
            };
            if (context == null)
                complete(null);
            else
                context.Post(complete, null);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(Color.White);
            TextRenderer.DrawText(e.Graphics, LocationURL, Font, ClientRectangle, Color.Black, TextFormatFlags.WordBreak);
        }
    }
}

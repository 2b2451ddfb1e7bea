/*
 * Wraps an info-icon balloon ToolTip together with a host that is either a new Form or a new
 * ContainerControl, chosen once in the constructor. A TooltipHoverTracker is built around this
 * object, and a 2000 ms timer held in the component container calls its ShowTooltip on every tick.
 * The form-only property setters and Close act on whichever host exists. Dispose releases the
 * component container and, with it, the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class BalloonNotifier : IDisposable
{
    private IContainer components;

    private Form hostForm;

    private ContainerControl hostContainer;

    public ToolTip Tip;

    public TooltipHoverTracker Presenter;

    public Timer HideTimer;

    /// <summary>
    /// Each tick shows the tooltip again; the constructor sets the interval but does not start the
    /// timer.
    /// </summary>
    private void OnTimerTick(object sender, EventArgs e)
    {
        Presenter.ShowTooltip();
    }

    public BalloonNotifier(int useContainerControl)
    {
        this.hostContainer = null;
        this.hostForm = null;
        // Any non-zero value picks the ContainerControl host, so at most one of the two host
        // fields is non-null.
        if (useContainerControl != 0)
        {
            this.hostContainer = new ContainerControl();
        }
        else
        {
            this.hostForm = new Form();
        }
        ToolTip toolTip = new ToolTip();
        this.Tip = toolTip;
        toolTip.IsBalloon = true;
        this.Tip.ToolTipIcon = ToolTipIcon.Info;
        this.Tip.Active = true;
        this.Tip.ShowAlways = true;
        this.components = new Container();
        this.Presenter = new TooltipHoverTracker(this);
        // Passing components adds the timer to that container, so DisposeComponents also disposes
        // the timer.
        Timer timer = new Timer(this.components);
        this.HideTimer = timer;
        timer.Interval = 2000;
        this.HideTimer.Tick += new EventHandler(this.OnTimerTick);
    }

    private void DisposeComponents()
    {
        IContainer container = this.components;
        if (container != null)
        {
            container.Dispose();
        }
    }

    public ContainerControl GetHostControl()
    {
        Form form = this.hostForm;
        ContainerControl result;
        if (form != null)
        {
            result = form;
        }
        else
        {
            result = this.hostContainer;
        }
        return result;
    }

    /// <summary>
    /// These setters change the form when it is the host; they have no effect for the
    /// ContainerControl host or after Close.
    /// </summary>
    public FormBorderStyle BorderStyle
    {
        set
        {
            Form form = this.hostForm;
            if (form != null)
            {
                form.FormBorderStyle = value;
            }
        }
    }

    public bool AutoScale
    {
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            Form form = this.hostForm;
            if (form != null)
            {
                form.AutoScale = value;
            }
        }
    }

    public FormStartPosition StartPosition
    {
        set
        {
            Form form = this.hostForm;
            if (form != null)
            {
                form.StartPosition = value;
            }
        }
    }

    public void Close()
    {
        Form form = this.hostForm;
        if (form != null)
        {
            form.Close();
            this.hostForm = null;
            return;
        }
        if (this.hostContainer != null)
        {
            // A ContainerControl has no Close method, so it is shrunk to zero size and dropped
            // instead.
            Size size = new Size(0, 0);
            this.hostContainer.Size = size;
            this.hostContainer = null;
        }
    }

    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            this.DisposeComponents();
        }
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}

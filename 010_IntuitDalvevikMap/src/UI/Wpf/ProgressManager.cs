using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Map.UI.Wpf
{
  /// <summary>
  /// Handles interaction with the progress bar panel control and the progress status display
  /// </summary>
  [System.ComponentModel.Localizable(false)]
  public class ProgressManager
  {
    /// <summary>
    /// Return the singleton instance
    /// </summary>
    public static ProgressManager Instance
    {
      get
      {
        // This is not thread safe.  However I'm letting this go as hopefully this
        // will only be called on the UI thread.

        if (myPresenter == null)
        {
          // Created lazily on first access. The private constructor sets MinimumDisplayTime to
          // 1000 ms.
          myPresenter = new ProgressManager();
        }

        return myPresenter;
      }
    }

    /// <summary>
    /// Initialize the progress indicator to be hidden, but ready to display
    /// </summary>
    public bool InitProgress()
    {
      // Get the setting to see if we wish to display the progress dialog
      string id = "Intuit.Dalvevik.Map.UI.Wpf.ProgressManager.ShowProgress";
      // The preference defaults to true, so a missing setting still shows the dialog. InitProgress
      // returns false only when the setting is explicitly off.
      bool showProgress = ConfigManager.GetBoolean("WntaPreferences", id, true);

      // Exit now if we don't want to show a progress dialog
      if (showProgress == false)
      {
        return false;
      }

      // If a dialog already exists, no second dispatcher thread is started. A new one is created
      // only after TerminateProgress has nulled the field.
      if (myProgressDialog != null)
      {
        return true;
      }

      // The dialog lives on its own dispatcher thread
      Thread ppThread = new Thread(new ThreadStart(delegate ()
      {
        // The dialog is created on this thread, so this thread's dispatcher owns it. Every later
        // access has to go through myProgressDialog.Dispatcher.
        myProgressDialog = new ProgressDialog();
        myProgressDialog.ProgressCancelled += myProgressDialog_ProgressCancelled;
        // Closing the window shuts down this dispatcher, which ends Dispatcher.Run below and lets
        // the thread exit.
        myProgressDialog.Closed += (object sender2, EventArgs e2) =>
        {
          // Shut down the dispatcher threading for the thread
          myProgressDialog.Dispatcher.InvokeShutdown();
        };
        // Loaded sizes and positions the dialog using the main window extents captured in
        // StartProgressInternal.
        myProgressDialog.Loaded += myProgressDialog_Loaded;

        // Start the dispatcher threading off
        Dispatcher.Run();
      }))
      {
        Priority = ThreadPriority.BelowNormal
      };

      // WPF windows need an STA thread, and the apartment state must be set before Start.
      ppThread.SetApartmentState(ApartmentState.STA);
      ppThread.Start();

      // This returns before the new thread has assigned myProgressDialog, so callers use
      // WaitForInit before touching it.
      return true;
    }

    /// <summary>
    /// Wait until the progress manager is ready to be used
    /// </summary>
    internal void WaitForInit()
    {
      // Polls every 10 ms until the dialog thread assigns the field. Only call it after
      // InitProgress returned true; otherwise the field stays null and the loop keeps going.
      while (myProgressDialog == null)
      {
        Thread.Sleep(10);
      }
    }

    /// <summary>
    /// Wait until the termination of the progress manager has completed
    /// </summary>
    internal void WaitForTerm()
    {
      // Ends once TerminateProgress's dispatched delegate has set the field to null.
      while (myProgressDialog != null)
      {
        Thread.Sleep(10);
      }
    }

    /// <summary>
    /// Terminate the progress indicator
    /// </summary>
    public void TerminateProgress()
    {
      // ShowingProgress is cleared even when no dialog exists.
      ClearProgress();

      if (myProgressDialog == null)
      {
        return;
      }

      // Invoke blocks until the dialog thread has closed the window and cleared the field.
      myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
      {
        // Close the dialog and release it
        myProgressDialog.Close();
        myProgressDialog = null;
      }));
    }

    /// Emits a start progress operation
    public void StartProgress(ProgressEventArgs args)
    {
      // Check if we're in the main thread
      bool isMainThread = IsInUiThread;

      // Redispatch only if we're not currently in the Main UI thread
      if (isMainThread)
      {
        // Start the progress indicator
        StartProgressInternal(args);
      }
      else
      {
        // Redispatch from here
        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate ()
        {
          // Start the progress indicator
          StartProgressInternal(args);
        }));
      }
    }

    /// <summary>
    /// Starts the progress operation internally
    /// </summary>
    private void StartProgressInternal(ProgressEventArgs args)
    {
      // Get the setting to see if we wish to display the progress dialog
      string id = "Intuit.Dalvevik.Map.UI.Wpf.ProgressManager.ShowProgress";
      // The same preference as in InitProgress, checked first so nothing is measured or waited for
      // when progress display is off.
      bool showProgress = ConfigManager.GetBoolean("WntaPreferences", id, true);

      // Exit now if we don't want to show a progress dialog
      if (showProgress == false)
      {
        return;
      }

      // Get a reference to the active main window
      Window window = Application.Current?.MainWindow;

      // Retrieve the dimensions of the MainWindow
      if (window != null)
      {
        // The content's size is compared with the outer window size to find the frame thickness.
        FrameworkElement c = window.Content as FrameworkElement;

        if (c != null)
        {
          // Half the width difference is the side border. For example, a window 1016 wide with
          // content 1000 gives an offset of 8.
          double offset = (window.ActualWidth - c.ActualWidth) / 2;

          // Skip if the window is minimized
          if (window.WindowState == WindowState.Minimized)
          {
            // When minimized, no dialog is shown and ShowingProgress is left unchanged.
            return;
          }

          // Handle the case where the window is maximized but does not extend over the desktop
          if (window.WindowState == WindowState.Maximized && window.Content != null && window.Content is FrameworkElement)
          {
            // If the window's horizontal centre lies left of one content width, the overlay starts
            // at x = 0. Otherwise it starts one content width to the right.
            if (window.Left + (window.Width / 2) < c.ActualWidth)
            {
              myMainWindowLeft = 0;
              myMainWindowTop = 0;
              // Removes the border on both sides. For example, 1936 - 2 * 8 = 1920.
              myMainWindowWidth = window.ActualWidth - (offset * 2);
              myMainWindowHeight = window.ActualHeight - (offset * 2);
            }
            else
            {
              myMainWindowLeft = c.ActualWidth;
              myMainWindowTop = 0;
              myMainWindowWidth = window.ActualWidth - (offset * 2);
              myMainWindowHeight = window.ActualHeight - (offset * 2);
            }
          }

          // Handle the case where the window may be overlapping the desktop
          else if (window.Content != null && window.Content is FrameworkElement)
          {
            myMainWindowLeft = window.Left + offset;
            // Outer height minus content height minus the bottom border leaves the title bar plus
            // top border. For example, 800 - (769 + 8) puts the overlay 23 below Top.
            myMainWindowTop = window.Top + ((window.ActualHeight) - (c.ActualHeight + offset));
            myMainWindowWidth = c.ActualWidth;
            myMainWindowHeight = c.ActualHeight;
          }
          else
          {
            myMainWindowLeft = window.Left;
            myMainWindowTop = window.Top;
            myMainWindowWidth = window.ActualWidth;
            myMainWindowHeight = window.ActualHeight;
          }
        }
      }

      // Start the wait operation
      InitProgress();
      // Blocks until the dialog exists, because the Invoke below needs its Dispatcher.
      WaitForInit();

      // Set the use transition property
      UseTransition = args.UseTransition;

      // Setup the priority for the idle render time
      myProgressDialog.Dispatcher.Thread.Priority = ThreadPriority.BelowNormal;

      // We use invoke here to guarantee that we will block until the prompt is started
      myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
      {
        // Setup the status message and displayed panel
        myProgressDialog.StatusMessage = string.IsNullOrEmpty(args.Prompt) ? "Processing..." : args.Prompt;
        myProgressDialog.CanCancel = args.CanCancel;
        myProgressDialog.ClearInterface();

        // Start off with a small size, to allow animation in
        myProgressDialog.Width = 1;
        // Starts at 1x1; the Loaded handler then resizes and positions it.
        myProgressDialog.Height = 1;
        myProgressDialog.Show();
        myProgressDialog.Visibility = Visibility.Visible;
        myProgressDialog.LoadInterface(UseTransition);
        myProgressDialog.Activate();

        // The minimum display time is measured from here.
        myDisplayTimer.Reset();
        myDisplayTimer.Start();
      }));

      // Flag that we are starting a progress operation
      ShowingProgress = true;
    }

    /// <summary>
    /// On-Loaded handler, to actually display the progress
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void myProgressDialog_Loaded(object sender, RoutedEventArgs e)
    {
      CenterProgressDialogToMainWindow();
    }

    /// <summary>
    /// This function is used to center the progress bar dialog panel relative to the main window
    /// </summary>
    private void CenterProgressDialogToMainWindow()
    {
      // No matter what, first hide the panel
      myProgressDialog.Visibility = Visibility.Hidden;

      // Restore the size, if the content will not fit, make a full size panel
      if (myMainWindowWidth > myProgressDialog.ContentWidth && myMainWindowHeight > myProgressDialog.ContentHeight)
      {
        // When the captured area is larger than the content in both directions, the overlay covers
        // the whole area.
        myProgressDialog.Width = myMainWindowWidth;
        myProgressDialog.Height = myMainWindowHeight;
        myProgressDialog.Left = myMainWindowLeft;
        myProgressDialog.Top = myMainWindowTop;
      }

      // Otherwise resize the dialog to the expected content size
      else
      {
        myProgressDialog.Width = myProgressDialog.ContentWidth;
        myProgressDialog.Height = myProgressDialog.ContentHeight;
        // Centres on the captured area. For example, left 100, width 1000 and a dialog 200 wide
        // give 100 + 500 - 100 = 500.
        myProgressDialog.Left = myMainWindowLeft + (myMainWindowWidth / 2) - (myProgressDialog.ActualWidth / 2);
        myProgressDialog.Top = myMainWindowTop + (myMainWindowHeight / 2) - (myProgressDialog.ActualHeight / 2);

        // In this case even if the caller requested it, do not use transition as it will look erroneous
        UseTransition = false;
      }
    }

    /// <summary>
    /// Hide the progress indicator, but allow it to respond to the
    /// geometry of the application window in case it gets changed
    /// and for the next progress display
    /// </summary>
    public void EndProgress()
    {
      // With no dialog this does nothing, including the minimum-time wait.
      if (myProgressDialog == null)
      {
        return;
      }

      // Blocks the calling thread until the dialog has been visible for MinimumDisplayTime ms.
      CheckForMinimumDisplayTime();

      // Remove any transition prior to hiding
      myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate ()
      {
        // Render priority runs ahead of pending Normal items, so the transition is removed before
        // the hide below.
        myProgressDialog.ClearInterface();
      }));

      myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
      {
        myProgressDialog.ClearInterface();

        // Hide the dialog
        myProgressDialog.Hide();

        // Restore the size back to something small, in case the panel was oversized
        myProgressDialog.Width = 0;
        myProgressDialog.Height = 0;

        // Restore the default progress message
        myProgressDialog.StatusMessage = "Processing...";
      }));

      // Trigger a rapid render to let the UI get an update
      myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate ()
      {
      }));

      // The render thread becomes idle, so make sure the progress dispatch thread doesn't monopolize the CPU after
      Thread dispThread = myProgressDialog.Dispatcher?.Thread;
      if ((dispThread == null) || !dispThread.IsAlive)
      {
        Logger.Instance().Info("dispThread is not alive.");
      }
      else
      {
        Logger.Instance().Info("dispThread is alive; Attempting to lower its priority.");
        myProgressDialog.Dispatcher.Thread.Priority = ThreadPriority.Lowest;
      }
      // The dialog is closed and released, so each StartProgress starts a fresh dialog thread.
      TerminateProgress();
    }

    private Stopwatch myDisplayTimer = new Stopwatch();

    /// Imposes a minimum display time if necessary
    private void CheckForMinimumDisplayTime()
    {
      if (myDisplayTimer.ElapsedMilliseconds < MinimumDisplayTime)
      {
        // Sleeps in 100 ms steps, so the wait can exceed the minimum by up to about 100 ms. For
        // example, 250 ms shown means about 800 ms of waiting. A value of 0 or less never waits.
        while (myDisplayTimer.ElapsedMilliseconds < MinimumDisplayTime)
        {
          Thread.Sleep(100);
        }
      }

      myDisplayTimer.Stop();
    }

    /// Set the status and progress bar prompt
    public void SetProgress(ProgressEventArgs args)
    {
      if (myProgressDialog == null)
      {
        return;
      }

      // Dispatch as if we were an external process
      myProgressDialog.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
      {
        // Setup the status message and displayed panel
        bool contentSizeChanged = false;
        if (args.CanCancel != myProgressDialog.CanCancel)
        {
          myProgressDialog.CanCancel = args.CanCancel;
          contentSizeChanged = true;
        }
        // Unlike StartProgress, a null or empty Prompt here is applied as is, with no
        // "Processing..." fallback.
        if (myProgressDialog.StatusMessage != args.Prompt)
        {
          myProgressDialog.StatusMessage = args.Prompt;
          contentSizeChanged = true;
        }

        // Avoid rendering out the interface again unless they're actually updating our label
        if (contentSizeChanged)
        {
          // Only the cancel option or the text can change the content size, so re-centering runs
          // only when one of them changed.
          Visibility previousVisibility = myProgressDialog.Visibility;
          CenterProgressDialogToMainWindow();
          myProgressDialog.Visibility = previousVisibility;
        }

      }));
    }

    /// Can be set to mark the whole operation as Cancelled
    public bool Cancelled { get; set; }

    /// Whether a progress operation is currently shown
    public bool ShowingProgress { get; set; }

    /// Use a transition effect to display
    public bool UseTransition { get; set; }

    /// Minimum amount of display time
    public long MinimumDisplayTime { get; set; }

    #region Construction

    /// <summary>
    /// Constructor
    /// </summary>
    private ProgressManager()
    {
      ShowingProgress = false;
      MinimumDisplayTime = 1000;
    }

    /// <summary>
    /// Static constructor
    /// </summary>
    static ProgressManager()
    {
    }

    #endregion Construction

    #region Handle Progress Dialog Events

    /// Handle the external cancel of the progress operation
    private void myProgressDialog_ProgressCancelled(object sender, EventArgs e)
    {
      // Cancelled stays true until a caller resets it. Nothing in this class clears it.
      Cancelled = true;
      ClearProgress();
    }

    /// Clear the progress operation
    private void ClearProgress()
    {
      ShowingProgress = false;
    }

    #endregion Handle Progress Dialog Events

    #region Object State

    /// <summary>
    /// The singleton instance of this type
    /// </summary>
    private static ProgressManager myPresenter;

    /// <summary>
    /// The common window for rendering the progress visual
    /// </summary>
    private ProgressDialog myProgressDialog;

    /// <summary>
    /// Extents for the parent MainWindow
    /// </summary>
    private double myMainWindowLeft;
    private double myMainWindowTop;
    private double myMainWindowWidth;
    private double myMainWindowHeight;
    /// <summary>
    /// Any thread with a SynchronizationContext installed counts as the UI thread here.
    /// </summary>
    private bool IsInUiThread => SynchronizationContext.Current != null;
    #endregion Object State

  }
}

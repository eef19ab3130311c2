/*
 * Drives an overlay of playback and screen-mode buttons for one sektor, identified by SektorID,
 * that responds to both touch and mouse. Preview handlers catch presses on each button and pass
 * them to a private action method that calls DisplayManager with that ID, and Play and Pause also
 * record the new play state. The state properties choose which button of each pair is shown, so
 * play and pause, or full and original, swap places. SektorID should be set before any button is
 * pressed, because every action passes it on unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;

namespace dalvilio.PlayerLib.Display.TouchButtons {
    public partial class ButtonPanel : UserControl, ITouchButton, IDisposable {
        /// <summary>
        /// Backing field for IsNavigationVisible, which shows or collapses the whole panel.
        /// </summary>
        private bool _isNavigationVisible;

        private bool _isNumerationVisible;
        private bool _showAll;

        /// <summary>
        /// Backing fields for the two state properties; each setter also changes which of a pair of
        /// buttons is visible.
        /// </summary>
        private ButtonPlayState _currentPlayState;
        private ButtonScreenState _currentScreenState;
        /// <summary>
        /// Backing field for SektorID, which is passed unchanged to every DisplayManager call.
        /// </summary>
        private string _sektorId;

        /// <summary>
        /// The initial setters hide the panel and the forward and back buttons, show play rather
        /// than pause, and show full rather than original.
        /// </summary>
        public ButtonPanel() {
            InitializeComponent();

            IsNavigationVisible = false;
            IsNumerationVisible = false;
            ShowAll = false;

            CurrentPlayState = ButtonPlayState.Pause;
            CurrentScreenState = ButtonScreenState.Normal;
            // With manipulation turned off, touch input is promoted to the stylus and mouse events
            // that the handlers below listen for.
            IsManipulationEnabled = false;

            //Fullscreen Buttons
            bback.AddHandler(PreviewMouseLeftButtonDownEvent, (MouseButtonEventHandler)bbackmdown, true);
            // Passing true makes each handler run even when an inner element has already marked
            // the event handled.
            bfor.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(bformdown), true);
            bfull.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(bfullmdown), true);
            boriginal.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(boriginalmdown), true);

            //Steuerungsbuttons
            bpause.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(bpausemdown), true);
            bplay.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(bplaymdown), true);

            //Fullscreen Buttons
            bback.AddHandler(PreviewStylusUpEvent, new StylusEventHandler(BbackOnStylusUp), true);
            // Touch acts on stylus up and mouse acts on button down. Both paths call the same
            // actions; a mouse press promoted from touch is skipped, so a tap acts once.
            bfor.AddHandler(PreviewStylusUpEvent, new StylusEventHandler(BforOnStylusUp), true);
            bfull.AddHandler(PreviewStylusUpEvent, new StylusEventHandler(BfullOnStylusUp), true);
            boriginal.AddHandler(PreviewStylusUpEvent, new StylusEventHandler(BoriginalOnStylusUp), true);

            //Steuerungsbuttons
            bpause.AddHandler(PreviewStylusUpEvent, new StylusEventHandler(BpauseOnStylusUp), true);
            bplay.AddHandler(PreviewStylusUpEvent, new StylusEventHandler(BplayOnStylusUp), true);
        }

        /// <summary>
        /// Marking the preview event handled keeps the button's own click handling out of this
        /// press. A press that carries a StylusDevice was promoted from touch, and its action is
        /// taken by the stylus-up handler instead, so this handler returns at that point.
        /// </summary>
        private void bplaymdown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            mouseButtonEventArgs.Handled = true;
            if (mouseButtonEventArgs.StylusDevice != null) return;
            Play();
        }

        private void bpausemdown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            mouseButtonEventArgs.Handled = true;
            if (mouseButtonEventArgs.StylusDevice != null) return;
            Pause();
        }

        private void boriginalmdown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            mouseButtonEventArgs.Handled = true;
            if (mouseButtonEventArgs.StylusDevice != null) return;
            Original();
        }

        private void bfullmdown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            mouseButtonEventArgs.Handled = true;
            if (mouseButtonEventArgs.StylusDevice != null) return;
            Full();
        }

        private void bformdown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            mouseButtonEventArgs.Handled = true;
            if (mouseButtonEventArgs.StylusDevice != null) return;
            Forward();
        }

        private void bbackmdown(object sender, MouseButtonEventArgs mouseButtonEventArgs) {
            mouseButtonEventArgs.Handled = true;
            if (mouseButtonEventArgs.StylusDevice != null) return;
            Backward();
        }

        /// <summary>
        /// Acts when the finger or pen is lifted; marking the event handled stops later handlers
        /// along the route from acting on it.
        /// </summary>
        private void BplayOnStylusUp(object sender, StylusEventArgs stylusEventArgs) {
            stylusEventArgs.Handled = true;
            Play();
        }

        private void BpauseOnStylusUp(object sender, StylusEventArgs stylusEventArgs) {
            stylusEventArgs.Handled = true;
            Pause();
        }

        private void BoriginalOnStylusUp(object sender, StylusEventArgs stylusEventArgs) {
            stylusEventArgs.Handled = true;
            Original();
        }

        private void BfullOnStylusUp(object sender, StylusEventArgs stylusEventArgs) {
            stylusEventArgs.Handled = true;
            Full();
        }

        private void BforOnStylusUp(object sender, StylusEventArgs stylusEventArgs) {
            stylusEventArgs.Handled = true;
            Forward();
        }

        private void BbackOnStylusUp(object sender, StylusEventArgs stylusEventArgs) {
            stylusEventArgs.Handled = true;
            Backward();
        }

        /// <summary>
        /// The play state is set after the DisplayManager call, so the button swap follows a
        /// request that has already been issued; if that call throws, the buttons stay as they
        /// were.
        /// </summary>
        private void Play() {
            DisplayManager.Instance.SektorPlayById(SektorID);
            CurrentPlayState = ButtonPlayState.Play;
        }

        private void Pause() {
            DisplayManager.Instance.SektorPauseById(SektorID);
            CurrentPlayState = ButtonPlayState.Pause;
        }

        /// <summary>
        /// Original and Full leave CurrentScreenState untouched; the screen buttons change only
        /// when that property is set.
        /// </summary>
        private void Original() {
            DisplayManager.Instance.SpotOriginal(SektorID);
        }

        private void Full() {
            DisplayManager.Instance.SpotFullScreen(SektorID);
        }

        /// <summary>
        /// Forward and Backward only pass the ID on and change no local state.
        /// </summary>
        private void Forward() {
            DisplayManager.Instance.SektorNextById(SektorID);
        }

        private void Backward() {
            DisplayManager.Instance.SektorLastById(SektorID);
        }

        /// <summary>
        /// Collapsed, unlike Hidden, gives up the panel's layout space, so a panel that is not
        /// visible takes no room in its parent.
        /// </summary>
        public bool IsNavigationVisible {
            get {
                return _isNavigationVisible;
            }
            set {
                _isNavigationVisible = value;
                Visibility = _isNavigationVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public bool IsNumerationVisible {
            get {
                return _isNumerationVisible;
            }
            set {
                _isNumerationVisible = value;
            }
        }

        /// <summary>
        /// Hidden keeps the layout space of the forward and back buttons, so the other buttons stay
        /// in place when these are toggled. The visual change is handed to ThreadManager.OnUi
        /// rather than made directly.
        /// </summary>
        public bool ShowAll {
            get {
                return _showAll;
            }
            set {
                _showAll = value;
                ThreadManager.OnUi(() => {
                    if (_showAll) {
                        bfor.Visibility = Visibility.Visible;
                        bback.Visibility = Visibility.Visible;
                    } else {
                        bfor.Visibility = Visibility.Hidden;
                        bback.Visibility = Visibility.Hidden;
                    }
                });
            }
        }

        /// <summary>
        /// Play shows the pause button and Pause shows the play button, so the visible button is
        /// always the next action. The field is stored before OnUi is called, so an unknown enum
        /// value is already kept when the switch inside the callback throws.
        /// </summary>
        public ButtonPlayState CurrentPlayState {
            get {
                return _currentPlayState;
            }
            set {
                _currentPlayState = value;
                ThreadManager.OnUi(() => {
                    switch (value) {
                        case ButtonPlayState.Play:
                            bplay.Visibility = Visibility.Hidden;
                            bpause.Visibility = Visibility.Visible;
                            break;
                        case ButtonPlayState.Pause:
                            bplay.Visibility = Visibility.Visible;
                            bpause.Visibility = Visibility.Hidden;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("value");
                    }
                });
            }
        }

        /// <summary>
        /// FullScreen shows original, Normal shows full, and None hides both buttons. As with the
        /// play state, an out-of-range value is stored before the switch in the callback throws.
        /// </summary>
        public ButtonScreenState CurrentScreenState {
            get {
                return _currentScreenState;
            }
            set {
                _currentScreenState = value;
                ThreadManager.OnUi(() => {
                    switch (value) {
                        case ButtonScreenState.FullScreen:
                            bfull.Visibility = Visibility.Hidden;
                            boriginal.Visibility = Visibility.Visible;
                            break;
                        case ButtonScreenState.Normal:
                            bfull.Visibility = Visibility.Visible;
                            boriginal.Visibility = Visibility.Hidden;
                            break;
                        case ButtonScreenState.None:
                            bfull.Visibility = Visibility.Hidden;
                            boriginal.Visibility = Visibility.Hidden;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("value");
                    }
                });
            }
        }

        /// <summary>
        /// The value is not checked; whatever is stored, null included, is passed as is to
        /// DisplayManager by each button action.
        /// </summary>
        public string SektorID {
            get {
                return _sektorId;
            }
            set {
                _sektorId = value;
            }
        }

        /// <summary>
        /// Detaches the button handlers and then clears Content so the panel drops its visual tree;
        /// the panel should not be used after this.
        /// </summary>
        public void Dispose() {
            bback.PreviewStylusUp -= BbackOnStylusUp;
            bfor.PreviewStylusUp -= BforOnStylusUp;
            bfull.PreviewStylusUp -= BfullOnStylusUp;
            boriginal.PreviewStylusUp -= BoriginalOnStylusUp;
            bpause.PreviewStylusUp -= BpauseOnStylusUp;
            bplay.PreviewStylusUp -= BplayOnStylusUp;

            bback.PreviewMouseLeftButtonDown -= bbackmdown;
            bfor.PreviewMouseLeftButtonDown -= bformdown;
            bfull.PreviewMouseLeftButtonDown -= bfullmdown;
            boriginal.PreviewMouseLeftButtonDown -= boriginalmdown;
            bpause.PreviewMouseLeftButtonDown -= bpausemdown;
            bplay.PreviewMouseLeftButtonDown -= bplaymdown;

            Content = null;
        }

        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
    }
}

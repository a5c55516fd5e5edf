/*
 * Coordinates the projector, warping, touch and USB ("nutu") controllers behind one facade and
 * keeps a single state value that gates long-running operations. Initialize wires the controller
 * events to private handlers and then initializes the warping, USB and projector controllers in
 * that order. Strings arriving over USB either toggle the main window or start an automatic
 * projector calibration, both run on the WPF dispatcher thread. CalibrateProjector and WarpScreen
 * run only while the state is InActive; otherwise they return the current state's name instead of
 * a result. Warping finishes asynchronously, so its completion handler resets the state, stores
 * the exit code and re-raises the event to facade subscribers.
 */
using System;
using System.Management;
using System.Windows;
using SpanHWService.Controllers;
using SpanHWService.Helpers;
using SpanHWService.Models;
using SpanHWService.Properties;

namespace SpanHWService
{
    public class SpanSystemFacade : ISpanSystemFacade
    {
        #region spanSystemState members
        /// <summary>
        /// Within this class only InStartup, InActive, CalibratingScreen and WarpingScreen are ever
        /// assigned to State.
        /// </summary>
        public enum TuzoState
        {
            InStartup,
            InSpanCanvas,
            UpdatingProjectorFW,
            UpdatingControllerFW,
            UpdatingSpanSW,
            CalibratingScreen,
            WarpingScreen,
            InActive
        }
        #endregion
        //===============================================================================================

        // FIELDS
        #region The SpanSystemFacade Class Fields
        private readonly ISpanCanvasController _spanCanvasController;
        private readonly ISpanServerController _spanServerController;
        private readonly IProjectorController _projectorController;
        private readonly IWarpingController _warpingController;
        private readonly ITouchController _touchController;
        private readonly INutuController _nutuController;

        /// <summary>
        /// Starting at InActive means calibration and warping are allowed before StartSystem is
        /// called; after StartSystem sets InStartup, both are refused until TurnOffSystem restores
        /// InActive.
        /// </summary>
        private TuzoState State = TuzoState.InActive;

        /// <summary>
        /// Holds the warping controller's exit code, copied on each warping completion; it stays 0
        /// until the first completion.
        /// </summary>
        private int exitCode;
        #endregion

        #region Constructors
        public SpanSystemFacade(ISpanCanvasController spanCanvasController,
            IProjectorController projectorController,
            ISpanServerController spanServerController,
            IWarpingController warpingController,
            ITouchController touchController,
            INutuController nutuController)
        {
            _spanCanvasController = spanCanvasController;
            _spanServerController = spanServerController;
            _projectorController = projectorController;
            _warpingController = warpingController;
            _touchController = touchController;
            _nutuController = nutuController;
        }
        #endregion
        
        //===============================================================================================

        #region Public Methods
        public string Initialize()
        {
            // Handlers are attached before the controllers are initialized below, so events raised
            // during their initialization are already routed through the facade.
            if (_warpingController != null)
            {
                _warpingController.OnWarpingCompleted += OnWarpingCompleted;
                _warpingController.OnNamEthernetConnectivityChanged += _warpingController_OnNamEthernetConnectivityChanged;
                _warpingController.OnNamHDMIConnectivityChanged += _warpingController_OnNamHDMIConnectivityChanged;
            }

            if (_nutuController != null)
            {
                _nutuController.OnUsbDataReceived += _nutuController_OnUsbDataReceived;
                _nutuController.OnUsbDataTransmitted += _nutuController_OnUsbDataTransmitted;
            }

            // An empty string means the warping controller started without error; any other text
            // is an error message that is returned after the USB and projector controllers are
            // still initialized.
            string warpStatus = _warpingController.Initialize();

            _nutuController.InitializeNutuController();

            _projectorController.initializeProjectors();
            if (warpStatus != "")
                return warpStatus;

            return "";
        }

        public bool IsUSBConnected()
        {
            return _touchController.IsUsbConnected();
        }

        void _nutuController_OnUsbDataTransmitted(object sender, EventArgs e)
        {
        }

        void _nutuController_OnUsbDataReceived(object sender, EventArgs e)
        {
            // The `as` cast yields null for any other event argument type; only the exact strings
            // "CNFG" and "ORNT" trigger an action, and all others are ignored.
            var nutuDataString = (e as NutuControllerEventArgs).DataStr;
            switch (nutuDataString)
            {
                case "CNFG":
                    ChangeMainWindowVisibility();
                    break;
                case "ORNT":
                    // Invoke blocks the USB event thread until calibration finishes on the UI
                    // thread; the returned status string is discarded here.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CalibrateProjector(true);
                    });
                    break;
            }
        }

        public void StartSystem()
        {
            State = TuzoState.InStartup;
        }
        public void TurnOffSystem()
        {
            State = TuzoState.InActive;
        }

        /// <summary>
        /// GetState. Returns the status of the TUZO HW system. This state machine is realized in the SpanSystemFacade class and propagated to the U.I.
        /// </summary>
        /// <returns>state enum of the span system state machine</returns>
        public TuzoState GetState()
        {
            return State;
        }
        #region Delegates

        public delegate void HideShowMainWindow(object sender,  EventArgs e);
        #endregion
        public event HideShowMainWindow OnHideShowMainWindow;

        void ChangeMainWindowVisibility()
        {
            // Raising the event through the dispatcher lets subscribers change the window directly
            // on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (OnHideShowMainWindow != null)
                {
                    OnHideShowMainWindow(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// CalibrateProjector. This function initiates the process of automatically matching the screen to the Tuzo cameras coordinate
        /// transform. This process is known as image-alignment and is crucial for calibrate warping to produce the best results. this
        /// function also presents any errors encountered during the process
        /// </summary>
        /// <returns>string presenting projector feedback</returns>
        public string CalibrateProjector(bool IsAutomaticCalibration)
        {
            // Projectors are re-initialized and the calibration mode set on every call, even when
            // the state check below then refuses to calibrate.
            _projectorController.initializeProjectors();
            _projectorController.setCalibrationMode(IsAutomaticCalibration);

            // An uninitialized projector is reported before the state is checked, so this message
            // takes priority over a busy state.
            if (!_projectorController.GetInitializationState())
                return "Projector was not found";

            // When busy the state name is returned instead, for example "WarpingScreen" during a
            // warp, so callers tell refusal from a result only by the text.
            if (State == TuzoState.InActive)
            {
                State = TuzoState.CalibratingScreen;

                // Calibration runs synchronously, which is why the state can return to InActive
                // right after it.
                var calibrateResult = _projectorController.calibrateProjectors();

                State = TuzoState.InActive;
                return calibrateResult;
            }
            return State.ToString();
        }

        public string SetImageAlignmentSettings(NamConfig namConfig)
        {
            return  _warpingController.SetAlignmentSettings(namConfig);
        }

        public NamConfig GetPreviousSettings()
        {
            return _warpingController.GetConfigFromFile();
        }
        /// <summary>
        /// WarpScreen. This function initiates the process of automatically warping the projector display to fit the screen given the premise that
        /// the image-alignment step was previously calibrated. The result of this function will be that the projector will project a DSP enhanced with post-process image-warping
        /// corrections in a noble attempt to make the projection on the HMI OLED look visually seamless.
        /// </summary>
        /// <returns>string of warping feedback</returns>
        public string WarpScreen()
        {
            // Warping only starts from InActive, so a calibration or a second warp in progress
            // makes this return the state name.
            if (State == TuzoState.InActive)
            {
                State = TuzoState.WarpingScreen;

                var warpScreenStatus = _warpingController.StartWarpingScreen();

                // An empty status means warping started; the state then stays WarpingScreen until
                // OnWarpingCompleted resets it, while any error text resets it at once.
                if (warpScreenStatus != "")
                    State  = TuzoState.InActive;
                
                return warpScreenStatus;
            }
            return GetState().ToString();
        }

        public int getExitCode()
        {
            return exitCode;
        }

        #region Events
        public delegate void WarpingCompleted(object sender, EventArgs e);

        public delegate void NamEthernetConnectivityChanged_SpanFacade(object sender, NamEthernetStatusEventArgs e);

        public delegate void NamHDMIConnectivityChanged_SpanFacade(object sender, HDMIConnectivityEventArgs e);

        #endregion

        public event NamEthernetConnectivityChanged_SpanFacade OnNamEthernetConnectivityChanged;

        /// <summary>
        /// Re-raises the warping controller's notification with the facade as sender, so
        /// subscribers never reference the controller.
        /// </summary>
        void _warpingController_OnNamEthernetConnectivityChanged(object sender, NamEthernetStatusEventArgs e)
        {
            if (OnNamEthernetConnectivityChanged != null)
                OnNamEthernetConnectivityChanged(this, e);
        }



        public event NamHDMIConnectivityChanged_SpanFacade OnNamHDMIConnectivityChanged;

        private void _warpingController_OnNamHDMIConnectivityChanged(object sender, HDMIConnectivityEventArgs e)
        {
            if (OnNamHDMIConnectivityChanged != null)
                OnNamHDMIConnectivityChanged(this, e);
        }


        public event WarpingCompleted OnSpanFacadeWarpingCompleted;

        void OnWarpingCompleted(object sender, EventArgs e)
        {
            // The exit code is stored before the event is raised, so subscribers calling
            // getExitCode in their handler see the new value.
            exitCode = _warpingController.getExitCode();
            // The state is reset only if it is still WarpingScreen, so a completion arriving
            // during another state does not overwrite it.
            if (State == TuzoState.WarpingScreen)
            {
                State = TuzoState.InActive;
            }
            if (OnSpanFacadeWarpingCompleted != null)
                OnSpanFacadeWarpingCompleted(this, e);
        }
        #endregion
    }
}

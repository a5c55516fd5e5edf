/*
 * Declares the contract that WarpingController implements: start warping, initialize, read and
 * write NAM configuration, and observe completion and connectivity changes. In that class, an
 * empty returned string means success and any other text is an error.
 */
using SpanHWService.Helpers;
using SpanHWService.Models;
using System;

namespace SpanHWService.Controllers
{
    public interface IWarpingController
    {
        string StartWarpingScreen();
        string Initialize();

        string SetAlignmentSettings(NamConfig namConfig);
        NamConfig GetConfigFromFile();

        event EventHandler OnWarpingCompleted;
        event WarpingController.NamEthernetConnectivityHandler OnNamEthernetConnectivityChanged;
        event WarpingController.NamHDMIConnectivityHandler OnNamHDMIConnectivityChanged;

        int getExitCode();
    }
}

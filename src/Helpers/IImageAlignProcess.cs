/*
 * Declares launching the alignment process, reading its exit code, and being notified when it
 * exits.
 */
using System;

namespace SpanHWService.Helpers
{
    public interface IImageAlignProcess
    {
        string StartProcess();
        int getExitCode();
        event EventHandler OnProcessExited;
    }
}

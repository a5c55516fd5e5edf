/*
 * Reads and writes the NAM configuration; WarpingController treats an empty returned string from a
 * write as success.
 */
using SpanHWService.Models;

namespace SpanHWService.Helpers
{ 
    public interface INamConfigEditor
    {
        NamConfig ReadNAMConfiguration();
        string WriteNAMConfiguration(NamConfig config);
    }
}

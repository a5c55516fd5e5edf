namespace SpanHWService.ViewModels
{
    /// <summary>
    /// View-model of the home screen; no members, MainWindow's DataTemplates pick the
    /// view by its type.
    /// </summary>
    public class HomeControlVM
    {
    }
}

/*
 * Empty class that only declares it implements ISpanCanvasController.
 */
namespace SpanHWService.Controllers
{
    class SpanCanvasController: ISpanCanvasController
    {
    }
}

/*
 * Declares an empty interface that implementers need not fill with members.
 */
namespace SpanHWService.Controllers
{
    public interface ISpanCanvasController
    {
    }
}

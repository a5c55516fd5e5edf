/*
 * Empty class that only declares it implements ISpanServerController.
 */
namespace SpanHWService.Controllers
{
    class SpanServerController : ISpanServerController
    {
    }
}

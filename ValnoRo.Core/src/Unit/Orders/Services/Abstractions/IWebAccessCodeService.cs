/*
 * Produces a string web access code from a numeric barcode.
 */
using ValnoRo.Core.Unit.Orders.DbViews;

namespace ValnoRo.Core.Unit.Orders.Services.Abstractions
{
    public interface IWebAccessCodeService
    {
        string GetWebAccessCode(long barcode);
    }
}

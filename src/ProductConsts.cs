/*
 * Fixed product name and description strings shared across the app.
 */
namespace Welletec.Pilot.PilotPDF
{
    public class ProductConsts
    {
        public const string PRODUCT_NAME = "Pilot-PDF";
        public const string PRODUCT_DESCRIPTION = "Pilot PDF Viewer";
    }
}

// Stand-in for Welletec.Pilot.Common.Pdf's PdfAConstructor (the maker's PDF library is not
// available): writes a one-page PDF holding the image with PdfPig (not PDF/A), the page sized to the
// image with one point per pixel. PNG and JPEG are placed as they are; other images (TIFF, BMP) are
// turned into PNG first with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace Welletec.Pilot.Common.Pdf
{
    public class PdfAConstructor
    {
        public void CreatePdfFromImage(string pdfFilePath, string imageFilePath)
        {
            var bytes = File.ReadAllBytes(imageFilePath);
            using (var builder = new PdfDocumentBuilder())
            using (var image = Image.FromStream(new MemoryStream(bytes)))
            {
                var page = builder.AddPage(image.Width, image.Height);
                var area = new PdfRectangle(0, 0, image.Width, image.Height);
                if (image.RawFormat.Equals(ImageFormat.Jpeg))
                    page.AddJpeg(bytes, area);
                else if (image.RawFormat.Equals(ImageFormat.Png))
                    page.AddPng(bytes, area);
                else
                {
                    using (var png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        page.AddPng(png.ToArray(), area);
                    }
                }
                File.WriteAllBytes(pdfFilePath, builder.Build());
            }
        }
    }
}

// Stand-in for Welletec.Pilot.XpsRender's Constants (the maker's library is not available): names
// of the package parts the viewer keeps its own data in (part name, package relationship type and
// content type for each), and the save dialog title key.
namespace Welletec.Pilot.XpsRender.Tools
{
    public static class Constants
    {
        public const string CursorPosition = "CursorPosition";

        public const string ANNOTATIONS_PIECE_NAME = "/Pilot/Annotations.xml";
        public const string ANNOTATIONS_RELS_TYPE = "http://schemas.welletec.com/pilot/2024/relationships/annotations";
        public const string ANNOTATIONS_CONTENT_TYPE = "application/vnd.welletec.pilot.annotations+xml";

        public const string MESSAGE_PIECE_NAME = "/Pilot/AnnotationMessages.xml";
        public const string MESSAGE_RELS_TYPE = "http://schemas.welletec.com/pilot/2024/relationships/annotation-messages";
        public const string MESSAGE_CONTENT_TYPE = "application/vnd.welletec.pilot.annotation-messages+xml";

        public const string GRAPHIC_LAYER_PIECE_NAME = "/Pilot/GraphicLayers.xml";
        public const string GRAPHIC_LAYER_RELS_TYPE = "http://schemas.welletec.com/pilot/2024/relationships/graphic-layers";
        public const string GRAPHIC_LAYER_CONTENT_TYPE = "application/vnd.welletec.pilot.graphic-layers+xml";

        public const string LABELS_PIECE_NAME = "/Pilot/TextLabels.xml";
        public const string LABELS_RELS_TYPE = "http://schemas.welletec.com/pilot/2024/relationships/text-labels";
        public const string LABELS_CONTENT_TYPE = "application/vnd.welletec.pilot.text-labels+xml";

        public const string BARCODE_PIECE_NAME = "/Pilot/Barcode.txt";
        public const string BARCODE_RELS_TYPE = "http://schemas.welletec.com/pilot/2024/relationships/barcode";
        public const string BARCODE_CONTENT_TYPE = "text/plain";
    }
}

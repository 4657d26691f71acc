// Stand-in for Welletec.Pilot.XpsRender's TextLabelList (the maker's library is not available): the
// text labels of a document; TextLabelListToString gives the form stored in the labels part
// (XmlSerializer), FromString reads it back.
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Welletec.Pilot.XpsRender.BarcodeLabels
{
    public class TextLabelList : List<TextLabel>
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(TextLabelList));

        public string TextLabelListToString()
        {
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// An empty or null text gives an empty list.
        /// </summary>
        public static TextLabelList FromString(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new TextLabelList();
            using (var reader = new StringReader(text))
                return (TextLabelList)Serializer.Deserialize(reader);
        }
    }
}

namespace Welletec.Pilot.PilotPDF.Licensing
{
    /// <summary>
    /// One row of the license detail list.
    /// </summary>
    public sealed class LicenseDetail
    {
        /// <summary>
        /// A single label and value pair; both are shown and copied as given.
        /// </summary>
        public LicenseDetail(string label, string value)
        {
            Label = label;
            Value = value;
        }

        public string Label { get; }

        public string Value { get; }
    }
}

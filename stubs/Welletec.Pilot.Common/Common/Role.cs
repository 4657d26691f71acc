// Stand-in for Welletec.Pilot.Common's Role (the maker's library is not available): a signer role
// offered in the role picker.
namespace Welletec.Pilot.Common
{
    public class Role
    {
        public Role(string value)
        {
            Value = value;
        }

        public string Value { get; }

        public override string ToString()
        {
            return Value;
        }
    }
}

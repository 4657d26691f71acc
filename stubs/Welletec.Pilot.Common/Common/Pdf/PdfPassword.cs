// Stand-in for Welletec.Pilot.Common.Pdf's PdfPassword (the maker's PDF library is not available):
// tells whether a PDF needs a password to be opened, and whether a given password opens it. The file's
// trailer is searched for /Encrypt; the password is checked as user or owner password by the PDF
// standard security handler (revisions 2-4: MD5/RC4, 5-6: SHA-256/AES). Documents encrypted by any
// other handler always need a password.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Welletec.Pilot.Common.Pdf
{
    public static class PdfPassword
    {
        private static readonly byte[] Padding =
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
        };

        /// <summary>
        /// True when the document is encrypted and the password (null for none) opens it neither as
        /// user nor as owner password. A file that is not encrypted never needs one.
        /// </summary>
        public static bool IsRequired(string filePath, string password)
        {
            var data = File.ReadAllBytes(filePath);
            var text = Encoding.GetEncoding(28591).GetString(data);

            var encrypt = FindEncryptDictionary(text);
            if (encrypt == null)
                return false;

            try
            {
                return !Opens(encrypt, FindFirstId(text), password ?? string.Empty);
            }
            catch (Exception ex) when (ex is InvalidDataException || ex is InvalidCastException || ex is KeyNotFoundException
                                       || ex is ArgumentException || ex is CryptographicException)
            {
                // An encryption dictionary that cannot be read cannot be opened either.
                return true;
            }
        }

        private static bool Opens(Dictionary<string, object> encrypt, byte[] id, string password)
        {
            if (GetName(encrypt, "Filter") != "Standard")
                return false;

            var revision = GetInt(encrypt, "R", 2);
            var o = GetBytes(encrypt, "O");
            var u = GetBytes(encrypt, "U");
            if (revision >= 5)
            {
                var passwordBytes = Encoding.UTF8.GetBytes(password).Take(127).ToArray();
                return IsUserPasswordR5(passwordBytes, u, revision) || IsOwnerPasswordR5(passwordBytes, o, u, revision);
            }

            var p = GetInt(encrypt, "P", 0);
            var keyLength = revision == 2 ? 5 : GetInt(encrypt, "Length", 40) / 8;
            var encryptMetadata = !(encrypt.TryGetValue("EncryptMetadata", out var metadata) && metadata is bool b && !b);
            var passwordLatin = Encoding.GetEncoding(28591).GetBytes(password);

            return IsUserPassword(passwordLatin, o, u, p, id, revision, keyLength, encryptMetadata)
                   || IsUserPassword(UserPasswordFromOwner(passwordLatin, o, revision, keyLength), o, u, p, id, revision, keyLength, encryptMetadata);
        }

        private static bool IsUserPassword(byte[] password, byte[] o, byte[] u, int p, byte[] id, int revision, int keyLength, bool encryptMetadata)
        {
            var key = FileKey(password, o, p, id, revision, keyLength, encryptMetadata);
            if (revision == 2)
                return Rc4(key, Padding).SequenceEqual(u.Take(32));

            byte[] check;
            using (var md5 = MD5.Create())
            {
                check = md5.ComputeHash(Padding.Concat(id).ToArray());
            }
            check = Rc4(key, check);
            for (var i = 1; i <= 19; i++)
                check = Rc4(key.Select(k => (byte)(k ^ i)).ToArray(), check);
            return u.Length >= 16 && check.SequenceEqual(u.Take(16));
        }

        private static byte[] FileKey(byte[] password, byte[] o, int p, byte[] id, int revision, int keyLength, bool encryptMetadata)
        {
            using (var md5 = MD5.Create())
            {
                var input = new List<byte>(Pad(password));
                input.AddRange(o.Take(32));
                input.AddRange(BitConverter.GetBytes(p).Take(4));
                input.AddRange(id);
                if (revision >= 4 && !encryptMetadata)
                    input.AddRange(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
                var hash = md5.ComputeHash(input.ToArray());
                if (revision >= 3)
                {
                    for (var i = 0; i < 50; i++)
                        hash = md5.ComputeHash(hash.Take(keyLength).ToArray());
                }
                return hash.Take(keyLength).ToArray();
            }
        }

        private static byte[] UserPasswordFromOwner(byte[] ownerPassword, byte[] o, int revision, int keyLength)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Pad(ownerPassword));
                if (revision >= 3)
                {
                    for (var i = 0; i < 50; i++)
                        hash = md5.ComputeHash(hash);
                }
                var key = hash.Take(keyLength).ToArray();
                var userPassword = o.Take(32).ToArray();
                if (revision == 2)
                    return Rc4(key, userPassword);
                for (var i = 19; i >= 0; i--)
                    userPassword = Rc4(key.Select(k => (byte)(k ^ i)).ToArray(), userPassword);
                return userPassword;
            }
        }

        private static bool IsUserPasswordR5(byte[] password, byte[] u, int revision)
        {
            if (u.Length < 48)
                return false;
            var hash = HashR5(password, u.Skip(32).Take(8).ToArray(), new byte[0], revision);
            return hash.SequenceEqual(u.Take(32));
        }

        private static bool IsOwnerPasswordR5(byte[] password, byte[] o, byte[] u, int revision)
        {
            if (o.Length < 48 || u.Length < 48)
                return false;
            var hash = HashR5(password, o.Skip(32).Take(8).ToArray(), u.Take(48).ToArray(), revision);
            return hash.SequenceEqual(o.Take(32));
        }

        /// <summary>
        /// Revision 5: SHA-256 of password, salt and user data; revision 6: the hardened hash of
        /// ISO 32000-2 (algorithm 2.B).
        /// </summary>
        private static byte[] HashR5(byte[] password, byte[] salt, byte[] userData, int revision)
        {
            byte[] k;
            using (var sha256 = SHA256.Create())
            {
                k = sha256.ComputeHash(password.Concat(salt).Concat(userData).ToArray());
            }
            if (revision == 5)
                return k;

            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                for (var round = 0; ; round++)
                {
                    var block = password.Concat(k).Concat(userData).ToArray();
                    var k1 = new byte[block.Length * 64];
                    for (var i = 0; i < 64; i++)
                        Buffer.BlockCopy(block, 0, k1, i * block.Length, block.Length);

                    byte[] e;
                    using (var encryptor = aes.CreateEncryptor(k.Take(16).ToArray(), k.Skip(16).Take(16).ToArray()))
                    {
                        e = encryptor.TransformFinalBlock(k1, 0, k1.Length);
                    }

                    var sum = e.Take(16).Sum(x => x) % 3;
                    using (HashAlgorithm hash = sum == 0 ? (HashAlgorithm)SHA256.Create() : sum == 1 ? SHA384.Create() : (HashAlgorithm)SHA512.Create())
                    {
                        k = hash.ComputeHash(e);
                    }

                    if (round >= 63 && e[e.Length - 1] <= round - 31)
                        break;
                }
            }
            return k.Take(32).ToArray();
        }

        private static byte[] Pad(byte[] password)
        {
            return password.Take(32).Concat(Padding).Take(32).ToArray();
        }

        private static byte[] Rc4(byte[] key, byte[] data)
        {
            var s = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 0xFF;
                var t = s[i]; s[i] = s[j]; s[j] = t;
            }
            var result = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 0xFF;
                j = (j + s[i]) & 0xFF;
                var t = s[i]; s[i] = s[j]; s[j] = t;
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
            }
            return result;
        }

        /// <summary>
        /// The encryption dictionary named by the last /Encrypt entry (the newest trailer), or null.
        /// </summary>
        private static Dictionary<string, object> FindEncryptDictionary(string text)
        {
            var match = Regex.Matches(text, @"/Encrypt(?![A-Za-z0-9])").Cast<Match>().LastOrDefault();
            if (match == null)
                return null;

            var parser = new Parser(text, match.Index + match.Length);
            var value = parser.ReadObject();
            if (value is Dictionary<string, object> inline)
                return inline;
            if (!(value is Reference reference))
                return null;

            var definition = Regex.Matches(text, @"(?<![0-9])" + reference.Number + @"\s+" + reference.Generation + @"\s+obj\b")
                .Cast<Match>().LastOrDefault();
            if (definition == null)
                return null;
            return new Parser(text, definition.Index + definition.Length).ReadObject() as Dictionary<string, object>;
        }

        private static byte[] FindFirstId(string text)
        {
            var match = Regex.Matches(text, @"/ID(?![A-Za-z0-9])").Cast<Match>().LastOrDefault();
            if (match == null)
                return new byte[0];
            var ids = new Parser(text, match.Index + match.Length).ReadObject() as List<object>;
            return ids != null && ids.Count > 0 && ids[0] is byte[] id ? id : new byte[0];
        }

        private static string GetName(Dictionary<string, object> dictionary, string key)
        {
            return dictionary.TryGetValue(key, out var value) ? (value as Name)?.Value : null;
        }

        private static int GetInt(Dictionary<string, object> dictionary, string key, int defaultValue)
        {
            return dictionary.TryGetValue(key, out var value) && value is double number ? (int)(long)number : defaultValue;
        }

        private static byte[] GetBytes(Dictionary<string, object> dictionary, string key)
        {
            return dictionary.TryGetValue(key, out var value) && value is byte[] bytes
                ? bytes
                : throw new InvalidDataException("The encryption dictionary has no /" + key + ".");
        }

        private sealed class Name
        {
            public Name(string value)
            {
                Value = value;
            }

            public string Value { get; }
        }

        private sealed class Reference
        {
            public int Number { get; set; }

            public int Generation { get; set; }
        }

        /// <summary>
        /// Reads PDF objects (numbers, names, strings, arrays, dictionaries, references) from text
        /// whose characters are the file's bytes.
        /// </summary>
        private sealed class Parser
        {
            private const string Delimiters = "()<>[]{}/%";
            private readonly string _text;
            private int _position;

            public Parser(string text, int position)
            {
                _text = text;
                _position = position;
            }

            public object ReadObject()
            {
                SkipWhitespace();
                if (_position >= _text.Length)
                    throw new InvalidDataException("Unexpected end of file.");

                var c = _text[_position];
                if (c == '<' && Peek(1) == '<')
                    return ReadDictionary();
                if (c == '<')
                    return ReadHexString();
                if (c == '(')
                    return ReadLiteralString();
                if (c == '[')
                    return ReadArray();
                if (c == '/')
                {
                    _position++;
                    return new Name(ReadToken());
                }

                var token = ReadToken();
                if (token == "true" || token == "false")
                    return token == "true";
                if (token == "null")
                    return null;
                if (!double.TryParse(token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number))
                    throw new InvalidDataException("Unexpected token " + token + ".");

                // "n g R" is a reference; anything else leaves the position after the number.
                var saved = _position;
                if (IsInteger(token))
                {
                    SkipWhitespace();
                    var generation = ReadToken();
                    SkipWhitespace();
                    var keyword = ReadToken();
                    if (IsInteger(generation) && keyword == "R")
                        return new Reference { Number = int.Parse(token), Generation = int.Parse(generation) };
                }
                _position = saved;
                return number;
            }

            private Dictionary<string, object> ReadDictionary()
            {
                _position += 2;
                var dictionary = new Dictionary<string, object>();
                while (true)
                {
                    SkipWhitespace();
                    if (_position + 1 >= _text.Length)
                        throw new InvalidDataException("Unterminated dictionary.");
                    if (_text[_position] == '>' && _text[_position + 1] == '>')
                    {
                        _position += 2;
                        return dictionary;
                    }
                    if (!(ReadObject() is Name key))
                        throw new InvalidDataException("A dictionary key must be a name.");
                    dictionary[key.Value] = ReadObject();
                }
            }

            private List<object> ReadArray()
            {
                _position++;
                var list = new List<object>();
                while (true)
                {
                    SkipWhitespace();
                    if (_position >= _text.Length)
                        throw new InvalidDataException("Unterminated array.");
                    if (_text[_position] == ']')
                    {
                        _position++;
                        return list;
                    }
                    list.Add(ReadObject());
                }
            }

            private byte[] ReadHexString()
            {
                var end = _text.IndexOf('>', _position);
                if (end < 0)
                    throw new InvalidDataException("Unterminated hex string.");
                var digits = new string(_text.Substring(_position + 1, end - _position - 1).Where(Uri.IsHexDigit).ToArray());
                _position = end + 1;
                if (digits.Length % 2 == 1)
                    digits += "0";
                return Enumerable.Range(0, digits.Length / 2).Select(i => Convert.ToByte(digits.Substring(i * 2, 2), 16)).ToArray();
            }

            private byte[] ReadLiteralString()
            {
                _position++;
                var bytes = new List<byte>();
                var depth = 1;
                while (_position < _text.Length)
                {
                    var c = _text[_position++];
                    if (c == '\\')
                    {
                        if (_position >= _text.Length)
                            break;
                        var e = _text[_position++];
                        switch (e)
                        {
                            case 'n': bytes.Add((byte)'\n'); break;
                            case 'r': bytes.Add((byte)'\r'); break;
                            case 't': bytes.Add((byte)'\t'); break;
                            case 'b': bytes.Add((byte)'\b'); break;
                            case 'f': bytes.Add((byte)'\f'); break;
                            case '\r':
                                if (_position < _text.Length && _text[_position] == '\n')
                                    _position++;
                                break;
                            case '\n':
                                break;
                            default:
                                if (e >= '0' && e <= '7')
                                {
                                    var value = e - '0';
                                    for (var i = 0; i < 2 && _position < _text.Length && _text[_position] >= '0' && _text[_position] <= '7'; i++)
                                        value = value * 8 + (_text[_position++] - '0');
                                    bytes.Add((byte)value);
                                }
                                else
                                {
                                    bytes.Add((byte)e);
                                }
                                break;
                        }
                        continue;
                    }
                    if (c == '(')
                        depth++;
                    else if (c == ')' && --depth == 0)
                        return bytes.ToArray();
                    bytes.Add((byte)c);
                }
                throw new InvalidDataException("Unterminated string.");
            }

            private string ReadToken()
            {
                var start = _position;
                while (_position < _text.Length && !IsWhitespace(_text[_position]) && Delimiters.IndexOf(_text[_position]) < 0)
                    _position++;
                return _text.Substring(start, _position - start);
            }

            private void SkipWhitespace()
            {
                while (_position < _text.Length)
                {
                    if (IsWhitespace(_text[_position]))
                    {
                        _position++;
                    }
                    else if (_text[_position] == '%')
                    {
                        while (_position < _text.Length && _text[_position] != '\n' && _text[_position] != '\r')
                            _position++;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            private char Peek(int offset)
            {
                return _position + offset < _text.Length ? _text[_position + offset] : '\0';
            }

            private static bool IsWhitespace(char c)
            {
                return c == ' ' || c == '\n' || c == '\r' || c == '\t' || c == '\f' || c == '\0';
            }

            private static bool IsInteger(string token)
            {
                return token.Length > 0 && token.All(char.IsDigit);
            }
        }
    }
}

// Stand-in for Xbim written for this project (not the Xbim library): reads the DATA section of an
// ISO 10303-21 (STEP physical) file into records #id=ENTITY(args).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Xbim.IO.Step21
{
    /// <summary>One instance of the DATA section; Type is upper case, empty (and no arguments) for a complex instance.</summary>
    internal sealed class StepRecord
    {
        public StepRecord(int label, string type, List<object> args)
        {
            Label = label;
            Type = type;
            Args = args;
        }

        public int Label { get; }
        public string Type { get; }
        public List<object> Args { get; }
    }

    /// <summary>A reference #n.</summary>
    internal readonly struct StepRef
    {
        public StepRef(int label) => Label = label;
        public int Label { get; }
    }

    /// <summary>An enumeration value .NAME. (.T. and .F. included).</summary>
    internal sealed class StepEnum
    {
        public StepEnum(string name) => Name = name;
        public string Name { get; }
    }

    /// <summary>A typed value such as IFCLABEL('x').</summary>
    internal sealed class StepTyped
    {
        public StepTyped(string type, object value)
        {
            Type = type;
            Value = value;
        }

        public string Type { get; }
        public object Value { get; }
    }

    /// <summary>
    /// Arguments are read as: string for '...' and "..." (binary), long or double for numbers,
    /// StepRef, StepEnum, StepTyped, List&lt;object&gt; for ( ... ), and null for $ and *.
    /// </summary>
    internal sealed class StepReader
    {
        private readonly string s;
        private int pos;

        private StepReader(string text) => s = text;

        public static Dictionary<int, StepRecord> Read(string text) => new StepReader(text).ReadFile();

        private Dictionary<int, StepRecord> ReadFile()
        {
            var records = new Dictionary<int, StepRecord>();
            while (SkipSpace())
            {
                if (s[pos] == '#')
                {
                    StepRecord record = ReadInstance();
                    records[record.Label] = record;
                    continue;
                }
                // Section keywords and header entities: ISO-10303-21; HEADER; FILE_NAME(...); DATA; ENDSEC; ...
                ReadKeyword();
                // Header entities such as FILE_SCHEMA are parsed only to be skipped, so the stub
                // keeps no schema or header, unlike Xbim, whose model exposes its header.
                if (Next() == '(') ReadList();
                Next();
                Expect(';');
            }
            return records;
        }

        private StepRecord ReadInstance()
        {
            pos++;
            int label = (int)ReadDigits();
            Next();
            Expect('=');
            if (Next() == '(')
            {
                // A complex instance is skipped and kept as a record with an empty type and no
                // arguments, so it never becomes an entity, whereas Xbim reads such instances.
                SkipComplexInstance();
                return new StepRecord(label, string.Empty, new List<object>());
            }
            string type = ReadKeyword();
            Next();
            List<object> args = ReadList();
            Next();
            Expect(';');
            return new StepRecord(label, type, args);
        }

        /// <summary>A complex instance (A(..)B(..)), which no entity the stand-in reads is.</summary>
        private void SkipComplexInstance()
        {
            pos++;
            while (Next() != ')')
            {
                ReadKeyword();
                Next();
                ReadList();
            }
            pos++;
            Next();
            Expect(';');
        }

        private object ReadValue()
        {
            char c = Next();
            switch (c)
            {
                case '$':
                case '*':
                    pos++;
                    return null;
                case '#':
                    pos++;
                    return new StepRef((int)ReadDigits());
                case '\'':
                    return ReadString();
                case '"':
                    int end = s.IndexOf('"', pos + 1);
                    if (end < 0) throw Error("unterminated binary value");
                    string binary = s.Substring(pos + 1, end - pos - 1);
                    pos = end + 1;
                    return binary;
                case '.':
                    int dot = s.IndexOf('.', pos + 1);
                    if (dot < 0) throw Error("unterminated enumeration");
                    string name = s.Substring(pos + 1, dot - pos - 1).Trim().ToUpperInvariant();
                    pos = dot + 1;
                    return new StepEnum(name);
                case '(':
                    return ReadList();
            }
            if (char.IsDigit(c) || c == '-' || c == '+') return ReadNumber();
            if (char.IsLetter(c) || c == '_')
            {
                string type = ReadKeyword();
                Next();
                List<object> inner = ReadList();
                return new StepTyped(type, inner.Count == 1 ? inner[0] : inner);
            }
            throw Error($"unexpected '{c}'");
        }

        private List<object> ReadList()
        {
            Expect('(');
            var items = new List<object>();
            if (Next() == ')')
            {
                pos++;
                return items;
            }
            while (true)
            {
                items.Add(ReadValue());
                if (Next() == ',')
                {
                    pos++;
                    continue;
                }
                Expect(')');
                return items;
            }
        }

        /// <summary>'' is a quote; \X2\..\X0\ (UTF-16), \X4\..\X0\ (UTF-32), \X\hh, \S\c and \\ are decoded; line breaks are dropped.</summary>
        private string ReadString()
        {
            pos++;
            var sb = new StringBuilder();
            while (true)
            {
                if (pos >= s.Length) throw Error("unterminated string");
                char c = s[pos++];
                if (c == '\'')
                {
                    if (pos < s.Length && s[pos] == '\'')
                    {
                        sb.Append('\'');
                        pos++;
                        continue;
                    }
                    return sb.ToString();
                }
                if (c == '\r' || c == '\n') continue;
                if (c != '\\')
                {
                    sb.Append(c);
                }
                else if (At("\\"))
                {
                    sb.Append('\\');
                    pos += 1;
                }
                else if (At("X2\\") || At("X4\\"))
                {
                    int width = s[pos + 1] == '2' ? 4 : 8;
                    pos += 3;
                    while (!At("\\X0\\"))
                    {
                        int code = Hex(width);
                        sb.Append(width == 4 ? ((char)code).ToString() : char.ConvertFromUtf32(code));
                    }
                    pos += 4;
                }
                else if (At("X\\"))
                {
                    pos += 2;
                    sb.Append((char)Hex(2));
                }
                else if (At("S\\"))
                {
                    sb.Append((char)(s[pos + 2] + 128));
                    pos += 3;
                }
                else if (pos + 2 < s.Length && s[pos] == 'P' && s[pos + 2] == '\\')
                {
                    pos += 3; // code page switch \PA\ .. \PI\
                }
                else
                {
                    sb.Append(c);
                }
            }
        }

        private object ReadNumber()
        {
            int start = pos;
            pos++;
            while (pos < s.Length && (char.IsDigit(s[pos]) || "+-.Ee".IndexOf(s[pos]) >= 0)) pos++;
            string text = s.Substring(start, pos - start);
            if (text.IndexOfAny(new[] { '.', 'E', 'e' }) >= 0)
                return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            return long.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        private long ReadDigits()
        {
            int start = pos;
            while (pos < s.Length && char.IsDigit(s[pos])) pos++;
            if (pos == start) throw Error("expected a number");
            return long.Parse(s.Substring(start, pos - start), CultureInfo.InvariantCulture);
        }

        private string ReadKeyword()
        {
            int start = pos;
            while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '_' || s[pos] == '-')) pos++;
            if (pos == start) throw Error($"unexpected '{s[pos]}'");
            return s.Substring(start, pos - start).ToUpperInvariant();
        }

        private int Hex(int digits)
        {
            if (pos + digits > s.Length) throw Error("bad hex escape");
            int value = int.Parse(s.Substring(pos, digits), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            pos += digits;
            return value;
        }

        private bool At(string text) => string.CompareOrdinal(s, pos, text, 0, text.Length) == 0;

        /// <summary>Skips white space and /* comments */; false at the end of the text.</summary>
        private bool SkipSpace()
        {
            while (pos < s.Length)
            {
                if (char.IsWhiteSpace(s[pos]))
                {
                    pos++;
                }
                else if (At("/*"))
                {
                    int end = s.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                    pos = end < 0 ? s.Length : end + 2;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        private char Next()
        {
            if (!SkipSpace()) throw Error("unexpected end of file");
            return s[pos];
        }

        private void Expect(char c)
        {
            if (pos >= s.Length || s[pos] != c) throw Error($"expected '{c}'");
            pos++;
        }

        private FormatException Error(string what) => new FormatException($"STEP file: {what} at position {pos}.");
    }
}

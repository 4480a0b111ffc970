// Stand-in for jabber-net's jabber.protocol.x data forms (jabber:x:data, XEP-0004) (the jabber-net
// library is not available here).
using System;
using System.Collections.Generic;
using System.Xml;

namespace jabber.protocol.x
{
    /// <summary>
    /// The data form elements known to the parser.
    /// </summary>
    public class Factory : IPacketTypes
    {
        private static QnameType[] s_qnt = new QnameType[] {
            new QnameType("x", Uri.XDATA, typeof(Data)),
            new QnameType("field", Uri.XDATA, typeof(Field)),
            new QnameType("item", Uri.XDATA, typeof(ResultItem)),
            new QnameType("reported", Uri.XDATA, typeof(Reported))
        };

        QnameType[] IPacketTypes.Types { get { return s_qnt; } }
    }

    public enum XDataType
    {
        form,
        submit,
        cancel,
        result
    }

    /// <summary>
    /// Field types; written as their XEP-0004 names (text_single is "text-single", Fixed "fixed").
    /// </summary>
    public enum FieldType
    {
        boolean,
        Fixed,
        hidden,
        jid_multi,
        jid_single,
        list_multi,
        list_single,
        text_multi,
        text_private,
        text_single
    }

    /// <summary>
    /// Base of elements that hold fields (the form and each result item).
    /// </summary>
    public class FieldContainer : Element
    {
        public FieldContainer(string localName, XmlDocument doc) : base(localName, Uri.XDATA, doc) {}
        public FieldContainer(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public Field[] GetFields()
        {
            List<Field> ret = new List<Field>();
            foreach (XmlNode n in ChildNodes)
                if (n is Field)
                    ret.Add((Field)n);
            return ret.ToArray();
        }

        /// <summary>
        /// The field with that var, null when there is none.
        /// </summary>
        public Field GetField(string var)
        {
            foreach (Field f in GetFields())
                if (f.Var == var)
                    return f;
            return null;
        }

        /// <summary>
        /// The value of the field with that var, null when there is none.
        /// </summary>
        public string GetFieldVal(string var)
        {
            Field f = GetField(var);
            return (f == null) ? null : f.Val;
        }

        /// <summary>
        /// Add a field; label, value and desc may be null.
        /// </summary>
        public Field AddField(string var, FieldType type, string label, string value, string desc)
        {
            Field f = new Field(OwnerDocument);
            f.Var = var;
            f.Type = type;
            if (label != null)
                f.Label = label;
            if (desc != null)
                f.Desc = desc;
            if (value != null)
                f.Val = value;
            AppendChild(f);
            return f;
        }
    }

    /// <summary>
    /// A data form (jabber:x:data): a form, a submission or a result with reported fields and items.
    /// Hash (attribute "hash") tells the receiver whether the result changed since the last one.
    /// </summary>
    public class Data : FieldContainer
    {
        public Data(XmlDocument doc) : base("x", doc) {}
        public Data(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        /// <summary>
        /// A missing type reads as form.
        /// </summary>
        public XDataType Type
        {
            get
            {
                object o = GetEnumAttr("type", typeof(XDataType));
                return ((int)o == -1) ? XDataType.form : (XDataType)o;
            }
            set { SetAttribute("type", value.ToString()); }
        }

        public string Hash
        {
            get { string s = GetAttribute("hash"); return (s == "") ? null : s; }
            set { SetAttribute("hash", value); }
        }

        /// <summary>
        /// Add the reported element (the field headers of a result).
        /// </summary>
        public Reported AddReported()
        {
            Reported r = new Reported(OwnerDocument);
            AppendChild(r);
            return r;
        }

        public ResultItem[] GetResultItems()
        {
            List<ResultItem> ret = new List<ResultItem>();
            foreach (XmlNode n in ChildNodes)
                if (n is ResultItem)
                    ret.Add((ResultItem)n);
            return ret.ToArray();
        }

        /// <summary>
        /// Add an empty result item (fill it with AddField).
        /// </summary>
        public ResultItem AddResultItem()
        {
            ResultItem i = new ResultItem(OwnerDocument);
            AppendChild(i);
            return i;
        }
    }

    /// <summary>
    /// The field headers of a result.
    /// </summary>
    public class Reported : FieldContainer
    {
        public Reported(XmlDocument doc) : base("reported", doc) {}
        public Reported(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    /// <summary>
    /// One row of a result.
    /// </summary>
    public class ResultItem : FieldContainer
    {
        public ResultItem(XmlDocument doc) : base("item", doc) {}
        public ResultItem(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}
    }

    /// <summary>
    /// A form field: var, type, label, desc and its value.
    /// </summary>
    public class Field : Element
    {
        public Field(XmlDocument doc) : base("field", Uri.XDATA, doc) {}
        public Field(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string Var
        {
            get { string s = GetAttribute("var"); return (s == "") ? null : s; }
            set { SetAttribute("var", value); }
        }

        public string Label
        {
            get { string s = GetAttribute("label"); return (s == "") ? null : s; }
            set { SetAttribute("label", value); }
        }

        public string Desc
        {
            get { return GetElem("desc"); }
            set { SetElem("desc", value); }
        }

        /// <summary>
        /// A missing type reads as text_single.
        /// </summary>
        public FieldType Type
        {
            get
            {
                string s = GetAttribute("type");
                if (s == "fixed")
                    return FieldType.Fixed;
                if (s == "")
                    return FieldType.text_single;
                try
                {
                    return (FieldType)Enum.Parse(typeof(FieldType), s.Replace('-', '_'));
                }
                catch (ArgumentException)
                {
                    return FieldType.text_single;
                }
            }
            set
            {
                SetAttribute("type", (value == FieldType.Fixed) ? "fixed" : value.ToString().Replace('_', '-'));
            }
        }

        /// <summary>
        /// The first value, null when there is none.
        /// </summary>
        public string Val
        {
            get { return GetElem("value"); }
            set { SetElem("value", value); }
        }
    }
}

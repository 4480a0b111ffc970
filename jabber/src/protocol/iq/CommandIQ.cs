/*
 * Builds and reads command-protocol stanzas: CommandIQ is an IQ whose Query is set at construction
 * to a new Command element in the commands namespace. Command exposes that element's sessionid,
 * node, action and status attributes as typed properties.
 */
namespace jabber.protocol.iq {

    using System;
    using System.Xml;
    using jabber.protocol.client;

    public class CommandIQ : IQ {
        public CommandIQ(XmlDocument doc) : base(doc) {
            Query = new Command(doc);
        }
    }

    public class Command : jabber.protocol.Element {

        public Command(XmlDocument doc) : base("command", "http://jabber.org/protocol/commands", doc) {}
        public Command(string prefix, XmlQualifiedName qname, XmlDocument doc) : base(prefix, qname, doc) {}

        public string SessionId {
            get { return GetAttribute("sessionid"); }
            set { SetAttribute("sessionid", value); }
        }
        public string Node {
            get { return GetAttribute("node"); }
            set { SetAttribute("node", value); }
        }
        public CommandAction Action {
            // Action and Status store the enum member's name as text via ToString, and read it
            // back by name through GetEnumAttr with the enum type, then cast the result.
            get { return (CommandAction)GetEnumAttr("action", typeof(CommandAction)); }
            set { SetAttribute("action", value.ToString()); }
        }
        public CommandStatus Status {
            get { return (CommandStatus)GetEnumAttr("status", typeof(CommandStatus)); }
            set { SetAttribute("status", value.ToString()); }
        }
    }
}

/*
 * Holds RS232 settings with defaults of COM1, 9600 baud, 8 data bits and one stop bit. Parity and
 * Handshake start at their enums' zero value, None. CreatePort builds an RS232 from these
 * settings, and the constructor tags the type as RS232 so that InitPort accepts the object.
 */
using System;
using System.IO.Ports;
using System.Xml.Serialization;
using TemplateObjet;
using TemplateObjet.ParamsControl.TypeParametre;
using LoadResources;

namespace Port
{
    [Serializable()]
    public class TOptionRS232 : TOptionPort
    {
        public string PortName = "COM1";
        public int BaudRate = 9600;
        public Parity Parity;
        public int DataBits = 8;
        public StopBits StopBits = StopBits.One;
        public Handshake Handshake;

        public TOptionRS232()
        {
            // InitPort checks this tag as well as the runtime type.
            TypeDePort = TypeDePort.RS232;
        }

        public override IPort CreatePort()
        {
            return new RS232(this);
        }

        public override bool IsParametrage
        {
            get { return true; }
        }

        public override string ParamToString()
        {
            // TimeOut comes from the base TOptionPort.
            return LoadPack.StringFormat("Port {0} Baud {1} Parité {2} Bits {3} BitStop {4} Flux {5} TimeOut {6}", PortName, BaudRate, Parity, DataBits, StopBits, Handshake, TimeOut);
        }

        public override TypePortParam TypePortParam
        {
            get { return TypePortParam.rs232; }
        }

    }
}

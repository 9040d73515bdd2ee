/*
 * Holds the settings for a USB printer port, chiefly the driver text in DiversUSB, and builds a
 * USBUtilits port from them. The constructor tags the options as USB, which USBUtilits.InitPort
 * requires before it accepts them.
 */
using System;
using LoadResources;
using Port.OpenPort;
using Microsoft.Win32;

namespace Port
{
    [Serializable]
    public class TOptionUSB : TOptionPort
    {
        public override IPort CreatePort()
        {
            return new USBUtilits(this);
        }
        public override bool IsParametrage
        {
            get
            {
                return true;
            }
        }
        public string DiversUSB = "Aucun";
        public TOptionUSB()
        {
            TypeDePort = TypeDePort.USB;
        }

        public override string ParamToString()
        {
            return LoadPack.StringFormat("Pilote USB {0}", DiversUSB);                    
        }
    
        public override TypePortParam TypePortParam
        {
            get { return TypePortParam.Usb; }
        }    
    }
}

/*
 * Wraps a TOptionPort so that it can go through XML serialization. The XmlInclude list lets the
 * serializer write and read each listed derived option type through the base-typed field. Default
 * holds a bare TOptionPort, and DefaultTPE supplies ready-made RS232 settings.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Xml.Serialization;
using TemplateObjet;
using TemplateObjet.ParamsControl.TypeParametre;

namespace Port
{
    [Serializable()]
    [TypeConverter(typeof (TypeConverterXml<SerialiseurOption>))]
    [XmlInclude(typeof (TOptionRS232))]
    [XmlInclude(typeof (TOptionUSB))]
    [XmlInclude(typeof (TOptionIP))]
    [XmlInclude(typeof (TOptionLPT))]
    [XmlInclude(typeof (TOptionIPP))]
    [XmlInclude(typeof (TOptionPrinterDriver))]
    public class SerialiseurOption : SerializableXml<SerialiseurOption>
    {
        /// <summary>
        /// Declared as the base type; the concrete option type is kept through the XmlInclude
        /// attributes.
        /// </summary>
        public TOptionPort OptionPort;

        public SerialiseurOption()
        {
        }

        public SerialiseurOption(TOptionPort OptionPort)
        {
            this.OptionPort = OptionPort;
        }

        public static SerialiseurOption Default
        {
            get { return new SerialiseurOption(new TOptionPort()); }
        }

        /// <summary>
        /// Параметры для TPE
        /// </summary>
        public static SerialiseurOption DefaultTPE
        {
            get {
                // 9600 baud, 7 data bits, even parity, one stop bit, no handshake, on COM4.
                return new SerialiseurOption(new TOptionRS232()
            {
                BaudRate = 9600,
                DataBits = 7,
                Handshake = Handshake.None,
                Parity = Parity.Even,
                PortName = "COM4",
                StopBits = StopBits.One,
            }); }
        }
    }
}

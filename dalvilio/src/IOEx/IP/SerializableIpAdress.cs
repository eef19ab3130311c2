using System;

namespace dalvilio.IOEx.IP
{
    [Serializable]
    public class SerializableIpAdress
    {
        public string Adress { get; set; }
        public string MacAdress { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Adress, MacAdress);
        }
    }
}

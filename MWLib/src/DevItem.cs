/*
 * Holds one device entry as a serializable record. The five-argument constructor stores the name,
 * the PID, UID and DevID values and the mode text, then derives two strings from them: a
 * pipe-joined Value key and a readable Display label. All properties are read-only, so the data
 * changes only through the constructor or when a data-contract serializer fills the private
 * DataMember fields.
 */
using System.Runtime.Serialization;

namespace MWLib
{
    [DataContract]
    [System.Serializable]
    public class DevItem
    {
        /// <summary>
        /// The fields themselves carry DataMember, so the serializer stores them directly. A
        /// DevItem made with the parameterless constructor keeps empty strings and -1 for each id.
        /// </summary>
        [DataMember]
        private string Name = "";
        [DataMember]
        private string display = "";
        [DataMember]
        private string DevModeDisplay = "";
        [DataMember]
        private string value = "";
        [DataMember]
        private int PID = -1;
        [DataMember]
        private int UID = -1;
        [DataMember]
        private int DevID = -1;

        public DevItem()
        {

        }

        public DevItem(string name, int pid, int uid, int devID, string DevModeDisp)
        {

            Name = name;
            UID = uid;
            DevID = devID;
            PID = pid;
            DevModeDisplay = DevModeDisp;

            // Value is built even when the name is empty. For example, name "Kbd" with devID 2 and
            // uid 7 gives "Kbd|2|7", and a null name gives "|2|7".
            value = name + "|" + devID.ToString() + "|" + uid.ToString();

            // A null or empty name skips the id checks and always produces the fixed not-connected
            // label.
            if (!string.IsNullOrEmpty(name))
            {
                // If either id is negative, display keeps its initial empty string and gets no
                // label.
                if (devID > -1 && uid > -1)
                {
                    // 'Device-1   SteelSeries Apex M750 | ID: 25632
                    if (!string.IsNullOrEmpty(DevModeDisp))
                        display = name + DevModeDisp + " | ID: " + this.UID.ToString();
                    else if (string.IsNullOrEmpty(DevModeDisp))
                        display = name + " | ID: " + this.UID.ToString();
                }
            }
            else
            {
                display = "No Device Connected";
            }
        }

        public string Value
        {
            get
            {
                return value;
            }
        }
        public string Display
        {
            get
            {
                return display;
            }
        }

        public string DeviceModeDisplay
        {
            get
            {
                return DevModeDisplay;
            }
        }

        public string DeviceName
        {
            get
            {
                return Name;
            }
        }

        public int Pid
        {
            get
            {
                return PID;
            }
        }

        public int UnitID
        {
            get
            {
                return UID;
            }
        }

        public int DeviceID
        {
            get
            {
                return DevID;
            }
        }
    }

}

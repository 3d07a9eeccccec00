/*
 * Holds one RAPID triggios element and writes it as a RAPID literal; the copy constructor backs
 * Duplicate, and IsValid requires a signal name.
 */
using System.Globalization;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>
    /// One element of a RAPID triggios array: [used, distance, start, equiplag, signalname,
    /// setvalue, xxx].
    /// </summary>
    public class IO_Data : ABB_DataType
    {
        public IO_Data(bool used, double distance, bool start, double equipLag, string signalName, int setValue)
        {
            Used = used;
            Distance = distance;
            Start = start;
            EquipLag = equipLag;
            SignalName = signalName;
            SetValue = setValue;
        }
        public IO_Data(IO_Data a) : this(a.Used, a.Distance, a.Start, a.EquipLag, a.SignalName, a.SetValue) { }

        public bool Used { get; set; }
        public double Distance { get; set; }
        public bool Start { get; set; }
        public double EquipLag { get; set; }
        public string SignalName { get; set; }
        public int SetValue { get; set; }

        public override ABB_DataType Duplicate() => new IO_Data(this);
        /// <summary>
        /// Invariant culture keeps the decimal point a dot. Booleans are upper-cased to TRUE/FALSE,
        /// the signal name is quoted, and the last field is always 0. For example, true, 12.5,
        /// false, 0, "do1", 1 gives [TRUE,12.5,FALSE,0,"do1",1,0].
        /// </summary>
        public override string Write_ABBType_Declaration() => string.Format(CultureInfo.InvariantCulture,
            "[{0},{1},{2},{3},\"{4}\",{5},0]", Used.ToString().ToUpper(), Distance, Start.ToString().ToUpper(), EquipLag, SignalName, SetValue);
        public override bool IsValid => !string.IsNullOrEmpty(SignalName);
    }
}

using System.Linq;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>
    /// A RAPID speeddata referenced by name in motion instructions: the predefined "v&lt;mm/s&gt;"
    /// data, so the value in mm/s picks the name.
    /// </summary>
    public class SpeedData : ABB_DataType
    {
        public static readonly int[] PredefinedSpeedValues = { 5, 10, 20, 30, 40, 50, 60, 80, 100, 150, 200, 300, 400, 500, 600, 800, 1000, 1500, 2000, 2500, 3000, 4000, 5000, 6000, 7000 };
        public static readonly string[] PredefinedSpeedDataNames = PredefinedSpeedValues.Select(v => "v" + v).ToArray();

        private readonly int _speed;

        public SpeedData(int speed) => _speed = speed;
        public SpeedData(SpeedData a) => _speed = a.Speed;

        public int Speed => _speed;
        public string Name => "v" + _speed;

        public override ABB_DataType Duplicate() => new SpeedData(this);
        /// <summary>Predefined speeddata are declared on the controller, so nothing is written.</summary>
        public override string Write_ABBType_Declaration() => "";
        public override bool IsValid => _speed > 0;
        public override string ToString() => Name;
    }

    /// <summary>
    /// A RAPID zonedata referenced by name: "fine" for a stop point (any negative value, as the
    /// components pass -1), else the predefined "z&lt;mm&gt;" data.
    /// </summary>
    public class ZoneData : ABB_DataType
    {
        public static readonly int[] PredefinedZoneValues = { -1, 0, 1, 5, 10, 15, 20, 30, 40, 50, 60, 80, 100, 150, 200 };
        public static readonly string[] PredefinedZoneDataNames = PredefinedZoneValues.Select(v => new ZoneData(v).Name).ToArray();

        private readonly int _zone;

        public ZoneData(int zone) => _zone = zone;
        public ZoneData(ZoneData a) => _zone = a.Zone;

        public int Zone => _zone;
        public string Name => _zone < 0 ? "fine" : "z" + _zone;

        public override ABB_DataType Duplicate() => new ZoneData(this);
        /// <summary>Predefined zonedata are declared on the controller, so nothing is written.</summary>
        public override string Write_ABBType_Declaration() => "";
        public override bool IsValid => true;
        public override string ToString() => Name;
    }
}

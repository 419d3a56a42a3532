/*
 * Checks the math and media types: vector and matrix arithmetic, quaternions, bounding boxes,
 * binary array serialization with its version check, unit conversion and the text form of a
 * relative position. Each test builds its values directly and compares them with worked results.
 * Float comparisons use a precision of a few decimal places.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using GarraRa.IO;
using GarraRa.Media;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class MediaTests
    {
        // C1
        [Fact]
        public void VectorsQuaternionsAndBoxes()
        {
            // This is a scale of 2 with translation 1, 2, 3 in the fourth column. (1,2,3) scales
            // to (2,4,6) and then moves to (3,6,9), so the vector is multiplied as a point using
            // _14, _24 and _34.
            var m = new Matrix { _11 = 2, _22 = 2, _33 = 2, _44 = 1, _14 = 1, _24 = 2, _34 = 3 };
            Assert.Equal(new Vector3(3, 6, 9), new Vector3(1, 2, 3) * m);
            Assert.Equal(new Vector2(4, 6), (new Vector2(1, 2) + new Vector2(1, 1)) * 2);
            Assert.Equal(new Vector3(0, 0, 1), Vector3.Cross(new Vector3(1, 0, 0), new Vector3(0, 1, 0)));

            // A half turn about Z gives Z = sin(pi/2) = 1 and W = cos(pi/2) = 0, even though the
            // axis has length 2, so the axis is normalized.
            var q = new Quaternion(new Vector3(0, 0, 2), (float)Math.PI);
            Assert.Equal(1f, q.Z, 5);
            Assert.Equal(0f, q.W, 5);
            // Converting Euler angles to a quaternion and back returns the same three angles to
            // four places.
            var e = Quaternion.FromEulerAngle(0.3f, 0.2f, 0.1f).ToEulerAngle();
            Assert.Equal(0.3f, e.X, 4);
            Assert.Equal(0.2f, e.Y, 4);
            Assert.Equal(0.1f, e.Z, 4);

            var box = new Box();
            // Per axis the ranges are x from -1 to 1, y from -2 to 5 and z from 0 to 3, so Min is
            // (-1,-2,0) and the center is (0, 1.5, 1.5).
            box.Calculate(new[] { new Vector3(1, -2, 3), new Vector3(-1, 5, 0) });
            Assert.Equal(new Vector3(-1, -2, 0), box.Min);
            Assert.Equal(new Vector3(0, 1.5f, 1.5f), box.Center());
            // An empty point list leaves the box at zero.
            box.Calculate(new Vector3[0]);
            Assert.True(box.Max.IsZeroVector());
        }

        // C2
        [Fact]
        public void BinaryArraySerializerRoundTripsAndChecksVersions()
        {
            var ms = new MemoryStream();
            BinaryArraySerializer<Vector3>.BinaryWrite(new BinaryWriter(ms), new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) });
            ms.Position = 0;
            Assert.Equal(new[] { new Vector3(1, 2, 3), new Vector3(4, 5, 6) }, BinaryArraySerializer<Vector3>.BinaryRead(new BinaryReader(ms)));

            ms.Position = 8;  // the first item's version
            // Overwriting that byte with 2 makes BinaryRead reject the data with
            // SerializationException rather than return values.
            ms.WriteByte(2);
            ms.Position = 0;
            Assert.Throws<SerializationException>(() => BinaryArraySerializer<Vector3>.BinaryRead(new BinaryReader(ms)));
        }

        // C14
        [Fact]
        public void UnitsConvertForEveryUnitClass()
        {
            var units = new UnitManager();
            int changed = 0;
            units.UnitChanged += (s, e) => changed++;
            // Setting the dimension unit raises UnitChanged once.
            units.SetCurrentUnit(UnitClass.Dimension, UnitManager.GetUnit(UnitType.Centimeter));
            Assert.Equal(1, changed);
            // With centimetres current, 1.5 shows as 150 and converts back to 1.5. Rotation was
            // never set, yet pi/2 shows as 90, in degrees.
            Assert.Equal(150f, units.ToUiUnit(UnitClass.Dimension, 1.5f), 3);
            Assert.Equal(1.5f, units.FromUiUnit(UnitClass.Dimension, 150f), 3);
            Assert.Equal(90f, units.ToUiUnit(UnitClass.Rotation, (float)Math.PI / 2), 3);
            // UnitClass.None cannot take a unit, so the call throws.
            Assert.Throws<Exception>(() => units.SetCurrentUnit(UnitClass.None, UnitManager.GetUnit(UnitType.Meter)));

            // every unit class has a current unit, so nothing converts to 0 or infinity
            foreach (UnitClass c in Enum.GetValues(typeof(UnitClass)))
                Assert.Equal(c, units.GetCurrentUnit(c).UnitClass);
            // Speed was never set, yet a round trip through it returns 2 exactly.
            Assert.Equal(2f, units.FromUiUnit(UnitClass.Speed, units.ToUiUnit(UnitClass.Speed, 2f)));

            // The enumerators list the units of one class in a fixed order.
            Assert.Equal(new[] { "Meter", "Centimeter", "Millimeter", "Inch", "Foot" },
                System.Linq.Enumerable.Select(new UnitEnumerator(UnitClass.Dimension), u => u.UnitName));
            Assert.Equal(new Enum[] { UnitType.Radiant, UnitType.Degree }, new UnitTypeEnumerator(UnitClass.Rotation));
        }

        // C25
        [Fact]
        public void RelativePositionShowsOffsetAndRotation()
        {
            var p = new RelativePosition(new Vector3(1, 2, 3), new PanTiltRotation(10, 20));
            // Each number is written with three decimals. The offset fields are separated by
            // spaces, and the pan and tilt follow after a semicolon.
            Assert.Equal("1.000 2.000 3.000; 10.000 20.000", p.ToString());
        }
    }
}

using GarraRa.Media;

namespace GarraRa.Media
{
    public struct RelativePosition
    {
        /// <summary>
        /// Offset vector relative to something.
        /// </summary>
        public Vector3 LocationOffset;

        /// <summary>
        /// Rotation relative to something
        /// </summary>
        public PanTiltRotation Rotation;

        public RelativePosition(Vector3 locationOffset, PanTiltRotation rotation)
        {
            LocationOffset = locationOffset;
            Rotation = rotation;
        }

        public override string ToString()
        {
            return LocationOffset.ToString() + "; " + Rotation.ToString();
        }
    }
}

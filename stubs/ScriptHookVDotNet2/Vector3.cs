// Stand-in for the game's vector type: a point in the world, in metres.
namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float DistanceTo(Vector3 position)
        {
            float x = position.X - X, y = position.Y - Y, z = position.Z - Z;
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }
    }
}

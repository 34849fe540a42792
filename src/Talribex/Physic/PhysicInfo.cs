/*
 * Holds one vertical gravity value and serializes it as a version byte followed by the float,
 * which read consumes in the same order.
 */
using Talribex.IO;

namespace Talribex.Physic
{
    public class PhysicInfo
    {
        public float gravityY
        {
            get => mGravityY;
            set => mGravityY = value;
        }
        /// <summary>
        /// The -25 initializer is replaced by the constructor argument.
        /// </summary>
        float mGravityY = -25f;

        public PhysicInfo(float _mGravityY)
        {
            mGravityY = _mGravityY;
        }
        public void write(BinWriter io)
        {

            byte ver = 0;
            io.write(ver);

            io.write(mGravityY);
        }

        public void read(BinReader io)
        {

            byte ver = 0;
            io.read(out ver);
            io.read(out mGravityY);
            ++ver;
        }
    }
}

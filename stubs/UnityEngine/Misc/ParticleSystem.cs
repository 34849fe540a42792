// Stand-in for UnityEngine.ParticleSystem: plays and stops, keeps its emission and main settings; no particle is simulated
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Starts playing and never stops by itself, unlike a Unity system that ends after its
        /// duration unless looping.
        /// </summary>
        bool bPlaying = true;
        float simulationSpeed = 1f;

        public bool enableEmission = true;
        public float emissionRate = 10f;

        // a view of the system's main settings: what is set through it lands on the system, as in Unity
        public struct MainModule
        {
            ParticleSystem ps;

            internal MainModule(ParticleSystem ps)
            {
                this.ps = ps;
            }

            public float simulationSpeed
            {
                get { return ps.simulationSpeed; }
                set { ps.simulationSpeed = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return bPlaying; }
        }

        public void Play()
        {
            bPlaying = true;
        }

        public void Stop()
        {
            bPlaying = false;
        }

        // there are no live particles to remove
        public void Clear()
        {
        }
    }
}

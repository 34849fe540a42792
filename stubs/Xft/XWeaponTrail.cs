// Stand-in for Xft's XftWeapon.XWeaponTrail and VertexPool: a weapon trail that records its blade's start and end points each frame and fades out
using System.Collections.Generic;
using UnityEngine;

namespace XftWeapon
{
    /// <summary>
    /// No mesh is built or drawn here, unlike the Xft trail, which renders its snapshots as a
    /// strip.
    /// </summary>
    public class XWeaponTrail : MonoBehaviour
    {
        public class Element
        {
            public Vector3 PointStart;
            public Vector3 PointEnd;
        }

        public Transform PointStart;
        public Transform PointEnd;
        public int MaxFrame = 14;

        // newest last
        public readonly List<Element> SnapshotList = new List<Element>();

        bool bFading;
        float fadeTime;
        float fadeElapsed;

        public void Activate()
        {
            SnapshotList.Clear();
            bFading = false;
            gameObject.SetActive(true);
            VertexPool.register(this);
        }

        public void Deactivate()
        {
            SnapshotList.Clear();
            bFading = false;
            gameObject.SetActive(false);
        }

        public void StopSmoothly(float fadeTime)
        {
            bFading = true;
            this.fadeTime = fadeTime;
            fadeElapsed = 0;
        }

        // the game runs the trail itself, once a frame
        public void work()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (bFading)
            {
                fadeElapsed += Time.deltaTime;
                if (fadeElapsed >= fadeTime)
                {
                    Deactivate();
                    return;
                }
                int keep = (int)(MaxFrame * (1 - fadeElapsed / fadeTime));
                while (SnapshotList.Count > keep)
                {
                    SnapshotList.RemoveAt(0);
                }
                return;
            }
            if (PointStart == null || PointEnd == null)
            {
                return;
            }
            SnapshotList.Add(new Element { PointStart = PointStart.position, PointEnd = PointEnd.position });
            while (SnapshotList.Count > MaxFrame)
            {
                SnapshotList.RemoveAt(0);
            }
        }
    }

    public class VertexPool
    {
        static readonly List<XWeaponTrail> vTrail = new List<XWeaponTrail>();

        internal static void register(XWeaponTrail trail)
        {
            if (!vTrail.Contains(trail))
            {
                vTrail.Add(trail);
            }
        }

        // drops the trail meshes of every trail made so far, before the weapons are rebuilt
        public static void CleanXWeaponTrailMesh()
        {
            foreach (XWeaponTrail trail in vTrail)
            {
                if (trail != null)
                {
                    trail.SnapshotList.Clear();
                }
            }
            vTrail.Clear();
        }
    }
}

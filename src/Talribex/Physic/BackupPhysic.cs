/*
 * Plain field holder for a body's physics values: position, previous position, speed, flag bits,
 * gravity scale and a minimum vertical speed.
 */
using System;
using UnityEngine;
using Talribex.Render;
using Talribex.Geometry;

namespace Talribex.Physic
{
    public class BackupPhysic
    {
        public Point mPos;
        public Point mPrePos;
        public Point speed;
        public BIT bit;
        public float gravityScale = 1.0f;
        public float minSpeedY = -60;
    }
}

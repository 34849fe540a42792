using UnityEngine;

using Talribex;
using Talribex.Geometry;
using Rect = Talribex.Geometry.Rect;

public class ViewMask : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        make();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void make()
    {
    }

    public void work(Rect heroRect)
    {
    }
}

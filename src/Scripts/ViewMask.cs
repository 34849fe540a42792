using UnityEngine;

using Talribex;
using Talribex.Geometry;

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

using System.IO;   //Directoty,File
using UnityEngine;

public class MainCom2 : MonoBehaviour
{
  public static MainCom2 theOne;

  // Start is called before the first frame update
  void Start()
  {
    // theOne stays null until Start runs.
    theOne=this;

  }

  void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    // Every camera frame is handed to UIRender.
    Talribex.GUI.UIRender.theOne.onRenderImage(source,destination);
  }

}

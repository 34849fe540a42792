/*
 * A Unity component that runs the game each frame, post-processes the camera image, and pulls
 * spreadsheet data down as TSV files. Start reads debug flags, builds the game, and creates the
 * light-mask and grayscale materials. Update, LateUpdate, OnGUI and OnApplicationQuit forward to
 * the game. OnRenderImage keeps the last destination texture, and beginWriteScreen later reads a
 * snapshot from it. The download methods start one DownloadTSV coroutine per sheet. A shared pair
 * of counters lets the completion callback run the import step once, after the last file of a
 * batch finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;   //Directoty,File
using UnityEngine;

public class MainCom : MonoBehaviour
{
  /// <summary>
  /// Set in Start, so it is null before this component's first frame.
  /// </summary>
  public static MainCom theOne;

  Night.Game game;
  Material lightMaskMaterial;
  Material grayScaleMaterial;
  bool bWriteScreen = false;
  string pngFilePathName;
  RenderTexture screenRenderTexture;

  /// <summary>
  /// When false, Start disables the MainCom2 component on the same object, so its UI render pass in
  /// OnRenderImage stops running.
  /// </summary>
  public static bool bUseUIRender = true;

  bool bForceRunInBackGround = false;

  /// <summary>
  /// Each flag is true only if its token appears anywhere in the file's text. If the file exists,
  /// every listed flag is reassigned, so a token that is missing turns its flag off. If reading
  /// throws, for example because the file is absent, the exception is swallowed and all flags keep
  /// their current values.
  /// </summary>
  void readDebugOptions()
  {
    try {
      string options = System.IO.File.ReadAllText("debug_options.txt");
      if (options != null)
      {
        Talribex.Sound.MusicMan.bNoMusic=options.IndexOf("NO LOAD MUSIC") >= 0;
        AssetPrefabMan.bNoSound=options.IndexOf("NO LOAD SOUND") >= 0;
        Night.Hero.bAllTeleport=options.IndexOf("ALL TELEPORT") >= 0;
        Night.Game.bMapEditor=options.IndexOf("MAP EDITOR") >= 0;
        bForceRunInBackGround = options.IndexOf("BACKGROUND WORK") >= 0;
        Night.Hero.bNoLoadObj=options.IndexOf("NO LOAD OBJ") >= 0;
        Talribex.Input.JoystickMan.bDisableSteamInput=options.IndexOf("NO STEAM INPUT")>=0;
      }
    }
    catch
    {

    }
  }

  // Start is called before the first frame update
  void Start()
  {
    // Runs before the Game is constructed, because bForceRunInBackGround is passed to its
    // constructor.
    readDebugOptions();



    theOne = this;
		TDebug.Log("MainCom.Start A");

    game = new Night.Game(bForceRunInBackGround);
		TDebug.Log("MainCom.Start B");

		game.initMini();
		TDebug.Log("MainCom.Start C");

    // Runs after game.initMini and reads LightMaskMan.theOne's render textures, which must exist
    // by this point.
    lightMaskMaterial = new Material(Shader.Find("Night/LightMaskRT"));
    lightMaskMaterial.SetTexture("_LightTex", Talribex.Light.LightMaskMan.theOne.lightRenderTexture);
    lightMaskMaterial.SetTexture("_MaskTex", Talribex.Light.LightMaskMan.theOne.areaRenderTexture);
    grayScaleMaterial = new Material(Shader.Find("Night/GrayScale"));

		TDebug.Log("MainCom.Start D");

		TDebug.Log("MainCom.Start E");

    var mainCom2=gameObject.GetComponent<MainCom2>();

    if (!bUseUIRender) mainCom2.enabled=false;
  }
  void Awake()
  {
  }

  /// <summary>
  /// Called by DownloadTSV after each download, whether or not it succeeded.
  /// </summary>
  public delegate void FN_AFTER_DOWNLOAD();

  /// <summary>
  /// FORMULA and TEXT downloads each bump their own batch counter in DownloadTSV; SERIAL_NUMBER
  /// bumps neither.
  /// </summary>
  public enum TSV_TYPE : int
  {
    TEXT = 0,
    FORMULA,
    SERIAL_NUMBER,
  }

  /// <summary>
  /// The counters are reset first. StartCoroutine runs each DownloadTSV up to its first yield right
  /// away, so all 13 calls raise maxReadFormulaCount to 13 before any download can finish and call
  /// downloadFormulaFileEnd.
  /// </summary>
  public void readFromulaGooleSheet()
  {
    curReadFormulaCount = 0;
    maxReadFormulaCount = 0;

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
        "YOUR_SPREADSHEET_ID_EXP_TABLE", true
       , "YOUR_ASSET_NAME_NO_EXT"
       , "0"
       , Talribex.UnitAttrib.ExpTable.FILE_NAME, 
        downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_FORGE", true
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.foregeTSV, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_SKILL", true
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.skillTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_ITEM", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "7511077"
      , FormulaTable.theOne.magicItemTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_ITEM", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.spellTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_MONSTER", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.monsterTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_ITEM", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "1085223911"
      , FormulaTable.theOne.itemTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_ENCHANT", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.enchantTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_HURT_GATE", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.hurtGateTSV, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_BUFF_EFFECT", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.buffEffectTSV, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_WEAPON_SKILL", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.weaponSkillTSVFileName, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_ATTRIB_PLUS", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.attribPlusTSV, 
      downloadFormulaFileEnd));

    StartCoroutine(DownloadTSV(TSV_TYPE.FORMULA, 
      "YOUR_SPREADSHEET_ID_ROUND_MONSTER", true 
      , "YOUR_ASSET_NAME_NO_EXT"
      , "0"
      , FormulaTable.theOne.roundMonsterTSV, 
      downloadFormulaFileEnd));
  }

  public void downloadFormulaFileEnd()
  {
    // Only the final callback, the one where cur equals max, imports all formula TSVs and
    // refreshes the project. A failed download still counts, so the import is not blocked.
    curReadFormulaCount++;
    if (curReadFormulaCount == maxReadFormulaCount)
    {
      FormulaTable.theOne.readTSV();
      Talribex.IO.File.RefreshUnityProject();
    }
  }

  /// <summary>
  /// SERIAL_NUMBER leaves the counters untouched, and the callback does nothing, so only the saved
  /// file results.
  /// </summary>
  public void readSerialNumberGooleSheet()
  {
    StartCoroutine(DownloadTSV(TSV_TYPE.SERIAL_NUMBER, 
      "YOUR_SPREADSHEET_ID_SERIAL_NUMBER", true, 
      "YOUR_ASSET_NAME_NO_EXT",
      "0",
      "SN_Table.tsv", downloadSerialNumberFileEnd));
  }

  public void downloadSerialNumberFileEnd()
  {
  }

  public void readTextGoogleSheet()
  {
    curReadTextCount = 0;
    maxReadTextCount = 0;

    string[] spreadsheetId = {"YOUR_SPREADSHEET_ID_DIALOG",
      "YOUR_SPREADSHEET_ID_ITEM_TEXT",
      "YOUR_SPREADSHEET_ID_STRING_TABLE"};
    string[] sheetId = {"2070115598","0","0"};
    string[] fileName = {"對話表","物品文字表","字串表"};
		//對話表:　2070115598
		//物品文字:　0
		//字串表: 0

    Talribex.IO.BinReader br;
    // Optional override file read in groups of three lines: file name, spreadsheet id, sheet id.
    // Each group replaces one default entry in order. For example, 6 lines replace entries 0 and
    // 1, and a trailing partial group is ignored.
    br=Talribex.IO.File.OpenReadSystemPath("use_string_sheet.txt");
    if (br!=null)
    {
      string s=br.readAllString();
      // Strips carriage returns so CRLF files split cleanly on '\n'. The i-- re-checks the
      // character that shifted into position i.
      for(int i=0;i<s.Length;i++)
        if (s[i]=='\r'){
          s=s.Remove(i,1);
          i--;
        }
      string[] stringSheetInfo=s.Split('\n');
      for(int i=0;i+2<stringSheetInfo.Length;i+=3)
      {
        int no=i/3;
        fileName[no]=stringSheetInfo[i];
        spreadsheetId[no]=stringSheetInfo[i+1];
        sheetId[no]=stringSheetInfo[i+2];
      }
      br.release();
      br=null;
    }

    for(int i=0;i<spreadsheetId.Length;i++)
    {
      StartCoroutine(DownloadTSV(TSV_TYPE.TEXT, 
        spreadsheetId[i], true 
        , "YOUR_ASSET_NAME_NO_EXT"
        , sheetId[i], fileName[i]+".tsv", downloadTextFileEnd));
    }
  }

  public void downloadTextFileEnd()
  {
    curReadTextCount++;
    // Runs once all text downloads have called back. The three imports are given fixed file names,
    // so an override file must keep those names for the import to find the downloads.
    if (curReadTextCount == maxReadTextCount)
    {
      string importText="";

      importText+=Night.DialogWnd.dialogTable.importAndRead("對話表.tsv","Config","dialog.tbl",true);
      importText+=Night.Game.itemInfoTable.importAndRead("物品文字表.tsv","Config/item_text",9,8,true);
      importText+= Talribex.Text.TextTrans.ImportAndRead("字串表.tsv","Config/text_table",8,0,true);

      LanguageText.UpdateLanguage();
      // Collects each distinct character of the imported text in first-seen order. For example,
      // "abca" gives "abc". The result is written to a resource file.
      string allChar="";
      for(int i=0;i<importText.Length;i++)
      {
        char c=importText[i];
        if (allChar.IndexOf(c)<0) allChar+=c.ToString();
      }
      System.IO.File.WriteAllText("Assets/Resources/Config/text_mesh_pro_text_set.txt.bytes",allChar);

      Talribex.IO.File.RefreshUnityProject();
    }
  }

  public IEnumerator<WWW> DownloadTSV(TSV_TYPE type, string docId
    , bool saveAsset, string assetName
    , string sheetId, string fileName, FN_AFTER_DOWNLOAD fnAfterRead)
  {
    // The counter goes up before the first yield, so the batch total is complete by the time any
    // download finishes.
    if (type==TSV_TYPE.FORMULA) maxReadFormulaCount++;
    else if (type==TSV_TYPE.TEXT) maxReadTextCount++;
  	{
      // Google Sheets export URL. The gid parameter selects a tab, and with an empty sheetId the
      // parameter is omitted.
      string url="https://docs.google.com/spreadsheets/d/"+docId+"/export?format=tsv";
      if (!string.IsNullOrEmpty(sheetId)) url+="&gid="+sheetId;
      var form = new WWWForm();
      var download = new WWW(url, form);
      yield return download;
      // On error the old saved file is left untouched. Only a successful download deletes it and
      // writes the new text.
      if (!string.IsNullOrEmpty(download.error))
      {
        Debug.Log("Error downloading: " + download.error);
      }
      else
      {
        string savePath=Talribex.IO.KnownFolders.GetPath(Talribex.IO.KnownFolder.Downloads)+"/"+fileName;
        System.IO.File.Delete(savePath);
        System.IO.File.WriteAllText(savePath,download.text);
      }
      fnAfterRead();
    }
  }

  public void initFullAsync()
  {
    StartCoroutine(_initFullAsync());
  }

  /// <summary>
  /// Returns the enumerator from AssetPrefabMan, which initFullAsync hands to StartCoroutine to
  /// step through.
  /// </summary>
  public IEnumerator<AssetBundleCreateRequest> _initFullAsync()
  {
    return AssetPrefabMan.theOne.initFullAsyncBegin(AssetPrefabMan.GetAsyncBank());
  }

  /// <summary>
  /// Sets the shader's _LightDown property to 0.1 when on and 0 when off.
  /// </summary>
  public void setLightDown(bool b)
  {
    if (b) lightMaskMaterial.SetFloat("_LightDown",0.1f);
    else lightMaskMaterial.SetFloat("_LightDown",0f);
  }

  /// <summary>
  /// Reads force_music.txt: line one is the audio file, line two the volume and line three the
  /// overlap time. A line that fails to parse keeps its default of 1 or 0.
  /// </summary>
  IEnumerator<WWW> playCustomMusic()
  {
    string force_music_file="";
    float volume=1;
    float overlapTime=0;
    FileStream fs;
    fs = File.OpenRead("force_music.txt");
    if (fs != null)
    {
      StreamReader reader = new StreamReader(fs);
      force_music_file = reader.ReadLine();
      
      try{
        volume=Parse.Float(reader.ReadLine());
      }
      catch
      {
      }

      try{
        overlapTime=Parse.Float(reader.ReadLine());
      }
      catch
      {
      }

      reader.Close();
      fs.Close();
    }

    // Builds a file URL relative to the working directory so WWW can load a local audio file.
    string customAudioFile="file:///./"+force_music_file;
    AudioClip myAudioClip=null;
    using(var www = new WWW(customAudioFile))
    {
        yield return www;
        myAudioClip = www.GetAudioClip();
        myAudioClip.name = force_music_file;
        if (myAudioClip != null) 
        {
          // A positive overlap time selects A_ONCE_B_LOOP; zero or less loops the whole clip.
          if (overlapTime>0) Talribex.Sound.MusicMan.PlayMusicAudio(Talribex.Sound.MusicMan.MODE.A_ONCE_B_LOOP
            ,myAudioClip,volume,true,overlapTime);
          else Talribex.Sound.MusicMan.PlayMusicAudio(Talribex.Sound.MusicMan.MODE.FULL_LOOP,myAudioClip
            ,volume,true,overlapTime);
        }
    }
  }

  public int curReadTextCount=0;
  public int maxReadTextCount=0;

  public int curReadFormulaCount=0;
  public int maxReadFormulaCount=0;

  // Update is called once per frame
  void LateUpdate()
  {
    game.lateWork();

    // Ctrl held together with a fresh M press reloads and plays the custom music file.
    if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.M))
    {
      StartCoroutine(playCustomMusic());
    }
  }

  void Update()
  {
    game.work();
  }

  void OnGUI()
  {
    game.onGUI();
  }

  public const int PRE_VIEW_PICTURE_W=640;
  public const int PRE_VIEW_PICTURE_H=480;

  /// <summary>
  /// Depends on OnRenderImage having run at least once, so that screenRenderTexture is set. It
  /// grabs a 640x480 region centred horizontally and placed at 80% of the spare height. For a
  /// 1920x1080 target that gives x1=640 and y1=480. The data is JPEG-encoded and saved under the
  /// given name.
  /// </summary>
  public Texture2D beginWriteScreen(string _pngFilePathName)
  {
    pngFilePathName=_pngFilePathName;
    bWriteScreen=true;

    if (bWriteScreen)
    {
      bWriteScreen=false;

      int w=screenRenderTexture.width;
      int h=screenRenderTexture.height;
      RenderTexture.active=screenRenderTexture;

      Texture2D texture = new Texture2D(PRE_VIEW_PICTURE_W,PRE_VIEW_PICTURE_H);

      int x1=(w-PRE_VIEW_PICTURE_W)/2;
      int y1=(int)((h-PRE_VIEW_PICTURE_H)*0.8f);
      texture.ReadPixels (new Rect (x1, y1, PRE_VIEW_PICTURE_W,PRE_VIEW_PICTURE_H), 0, 0, false);

      byte[] pngData;
      Color[] allpixels = texture.GetPixels();
      pngData=texture.EncodeToJPG();
      Talribex.IO.File.OpenWriteSave(pngFilePathName,pngData);

      // Writing the pixels back and calling Apply uploads them to the GPU, so the returned texture
      // can be drawn as a preview.
      texture.SetPixels(allpixels);
      texture.Apply();
      return texture;
    }
    return null;
  }

  /// <summary>
  /// Keeps the destination for later screenshots. A stage with bInMemory set is drawn in grayscale;
  /// otherwise the light mask applies when the config enables it, and if neither holds the image is
  /// copied unchanged.
  /// </summary>
  void OnRenderImage(RenderTexture source, RenderTexture destination)
  {
    screenRenderTexture=destination;
    bool bEnableLightMask=true;
    if (Night.Game.theOne.curStage.bInMemory)
    {
      Graphics.Blit (source, destination, grayScaleMaterial);
    }
    else if (Night.Game.theOne.gameConfig.bLightMask && bEnableLightMask)
    {
      Graphics.Blit (source, destination, lightMaskMaterial);
    }
    else
    {
      Graphics.Blit (source, destination);
    }
  }

  void OnApplicationQuit()
  {
    game.release();
  }
}


/// <summary>
/// Pairs a key command with a time value.
/// </summary>
public struct CmdTime
{
  public float time;
  public Night.KeyMan.CMD cmd;
  public CmdTime(Night.KeyMan.CMD _cmd, float _time)
  {
    cmd=Night.KeyMan.CMD.ATTACK;
    cmd=_cmd;
    time=_time;
  }
}

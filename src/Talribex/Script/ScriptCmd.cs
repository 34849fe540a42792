/*
 * Base for every script command: it holds the editor box position, a list of boxed parameters and
 * the nextCmd link, and defines the run, draw, edit and save steps that subclasses override. Links
 * are object references while editing and Int16 indices into the owning ScriptEvent on disk, so
 * makeCmdOffset must run before write and matchLinkCmd after the whole event is read. Static
 * members keep the registry of command types and draw the palette from which new commands are
 * created.
 */
#define MOD1
using System;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.Editor;
using Talribex.IO;
using UnityEngine;
using Canvas = Talribex.Editor.Canvas;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.Script
{
  public abstract class ScriptCmd : ReadWrite
  {
    // -------------------------------------------
    // Cmd 的抽象類別
    // -------------------------------------------
    const int CMD_LIST_W_COUNT = 10;
    /// <summary>
    /// The palette is a grid CMD_LIST_W_COUNT columns wide, with cells CMD_W by CMD_H.
    /// </summary>
    const int CMD_W = 80;
    const int CMD_H = 20;

    public Point topCenter = new Point( 100, 100 ); // 方塊上緣的中心位置

    /// <summary>
    /// Each entry is a boxed string, int or float. Subclasses add defaults in their constructors
    /// and read them back by index; read replaces the whole list from version 2 data.
    /// </summary>
    protected List<object> vParam = new List<object>();
     
    protected ScriptCmd nextCmd;
    /// <summary>
    /// Index form of nextCmd, filled by makeCmdOffset and resolved by matchLinkCmd.
    /// </summary>
    Int16 nextCmdOffset;

    //  執行此 script command
    public abstract void preWork( ScriptEvent se, VarTable localVT ); // 不等工作完成就立即呼叫下一個 script command
    public abstract void work( ScriptEvent se, VarTable localVT );    // 一定要工作完成才呼叫下一個 script command

    // 描述本 script command
    public abstract Point getBoxSize();
    public abstract string getInfo();

    #region --- 參數 ---
    public int getParamCount()
    {
      return vParam.Count;
    }

    public void addParamStr( string str )
    {
      vParam.Add( str );
    }

    public void addParamInt( int value )
    {
      vParam.Add( value );
    }

    public void addParamFloat( float value )
    {
      vParam.Add( value );
    }

    /// <summary>
    /// An index past the end returns null instead of throwing.
    /// </summary>
    public string getParamStr( int offset )
    {
      if( offset < vParam.Count )
      {
        return vParam[offset].ToString();
      }
      else
      {
        return null;
      }
    }

    public int getParamInt( int offset )
    {
      // Unboxing requires the stored value to be exactly an int; anything else throws.
      return (int)vParam[offset];
    }

    public float getParamFloat( int offset )
    {
      // Any failure, whether an index out of range or a value that is not a boxed float, gives 0.
      try
      {
        return (float)vParam[offset];
      }
      catch
      {
        return 0;
      }
    }

    #endregion


    #region --- 在畫布上操作 ---
    public Point getCenterBottom()
    {
      Point pos = topCenter;
      pos.y += getBoxSize().y;
      return pos;
    }

    /// <summary>
    /// Inclusive test against the box, which spans half the width either side of topCenter.x and
    /// extends down from topCenter.y by the box height.
    /// </summary>
    public bool isClick( float cx, float cy )
    {
      float halfW = getBoxSize().x/2;
      
      if( cx < (topCenter.x - halfW) )
      {
        return false;
      }
      if( cy < (topCenter.y) )
      {
        return false;
      }
      Point boxSize = getBoxSize();
      if( cx > (topCenter.x + halfW) )
      {
        return false;
      }
      if( cy > (topCenter.y + boxSize.y) )
      {
        return false;
      }
      return true;
    }

    public virtual bool isClickExtLink( Point mousePos, ref int extLinkOffset )
    {
      return false;
    }

    public virtual void onDelCmd( ScriptCmd cmd )
    {
      if( cmd == nextCmd )
      {
        nextCmd = null;
      }
    }

    public ScriptCmd getNextCmd()
    {
      return nextCmd;
    }

    /// <summary>
    /// Linking a command to itself is ignored.
    /// </summary>
    public void linkNextCmd( ScriptCmd cmd )
    {
      if( cmd == this )
      {
        return;
      }
      nextCmd = cmd;
    }

    public virtual void linkExtCmd( ScriptCmd cmd, int offset )
    {
    }

    public virtual void matchLinkCmd( ScriptEvent se )
    {
      nextCmd = se.getCmdOffset( nextCmdOffset );
    }

    public virtual void makeCmdOffset( ScriptEvent se )
    {
      nextCmdOffset = se.getOffsetOfCmd( nextCmd );
    }

    public  virtual void write( BinWriter io )
    {
      // Version 2 added the parameter list, whose count is stored in a single byte.
      Byte ver = 2; // from 0 -> 1 , add nextCmdOffset
      io.write( ver );
      topCenter.write( io );
      io.write( nextCmdOffset );
      Byte size = (Byte)vParam.Count;
      io.write( size );
      for( int i=0; i<vParam.Count; i++ )
      {
        io.writeBasicType( vParam[i] );
      }
    }

    public virtual void read( BinReader io )
    {
      Byte ver;
      io.read( out ver );
      topCenter.read( io );
      if( ver >= 1 )
      {
        io.read( out nextCmdOffset );
      }
      // Older data keeps the constructor's default parameters. Version 2 data replaces them, so
      // the saved count and types take precedence over the constructor's.
      if( ver >= 2 )
      {
        Byte size = io.readByte();
        vParam.Clear(); // 先把預設的參數量清除掉, 要養的就是 ver upgrade
        while( size > 0 )
        {
          size--;
          vParam.Add( io.readBasicType() );
        }
      }
    }
    #endregion

    #region --- 繪圖 ---
    // 註冊畫面上會使用到的功能, 以及相關函數
    private static bool bRegisterBasicCmd = false;
    public static TypeMan typeMan = new TypeMan();
    /// <summary>
    /// The first call also registers the built-in commands under ids 0 to 4, so they are present
    /// whichever type is registered first.
    /// </summary>
    public static void RegisterCmd( System.Type type, int id, string name )
    {
      if( !ScriptCmd.bRegisterBasicCmd )
      {
        ScriptCmd.bRegisterBasicCmd = true;

        typeMan.registerType( typeof( CmdIf ),      0, "if" );
        typeMan.registerType( typeof( CmdSwitch ),  2, "switch" );
        typeMan.registerType( typeof( CmdCase ),    3, "case" );
        typeMan.registerType( typeof( CmdSetVar ),  1, "set var" );
        typeMan.registerType( typeof( CmdAddVar ),  4, "add var" );
      }
      ScriptCmd.typeMan.registerType( type, id, name );
    }

    protected void drawBox( Canvas canvas, ScriptCmd editCmd )
    {
      string title = getInfo();
      Point boxSize = getBoxSize();
      if( this == editCmd )
      {
        canvas.box( topCenter, boxSize.x, boxSize.y, title, Color.white );
      }
      else
      {
        canvas.box( topCenter, boxSize.x, boxSize.y, title, Color.grey );
      }
    }

    public void makeSegmentLine( Point fromPos, Point toPos )
    {
      ED_GUI.Line( fromPos, toPos, Color.blue );
    }

    public virtual void drawCanvas( Canvas canvas, ScriptCmd editCmd )
    {
      drawBox( canvas, editCmd );
      // 畫出下一個 Cmd
      if( nextCmd != null )
      {
        Point fromPos = getCenterBottom();
        Point toPos = nextCmd.topCenter;
        canvas.line( fromPos, toPos, Color.black );
      }
    }

    static Rect getCmdRect( int offset )
    {
      // Example: offset 12 gives column 2, row 1, so the rect runs from (160,20) to (240,40).
      int x = offset%CMD_LIST_W_COUNT;
      int y = offset/CMD_LIST_W_COUNT;
      return new Rect( x*CMD_W, y*CMD_H, (x+1)*CMD_W, (y+1)*CMD_H );
    }

    public static ScriptCmd getClickCmd( Point clickPos )
    {
      for( int i=0; i<ScriptCmd.typeMan.vTypeNames.Length; i++ )
      {
        Rect cmdRect = getCmdRect( i );
        cmdRect.flipY();
        if( cmdRect.isTouch( clickPos ) )
        {
          // A click creates a fresh instance of the palette entry's type rather than returning an
          // existing command.
          return (ScriptCmd)ScriptCmd.typeMan.createObjOffset( i );
        }
      }
      return null;
    }
      
    // 以前都使用 GUI 方式, 負擔調整介面
    // 透過 canvas 作法, 情況類似
    // 但是資料是公開的, 所以 "設定" 不會有問題

    // 處理繼承類別的選項列與其設定
    public virtual void release() 
    {
    }
    public virtual void drawExtLinkLine( Canvas canvas, Point mousePos, int extLinkOffset )
    {
    }

    public void drawNextLine( Canvas canvas, Point mousePos )
    {
      Point boxSize = getBoxSize();
      Point fromPos = new Point( topCenter.x, topCenter.y + boxSize.y );
      canvas.line( fromPos, mousePos, Color.red );
    }

    public void makeParamGUI()
    {
      // Each parameter gets an editor field matching its runtime type. The boxed value is replaced
      // only when the field returns something different, and always with the same type.
      for( int i=0; i<vParam.Count; i++ )
      {
        if( vParam[i] is string )
        {
          string str = (string)vParam[i];
          string change = ED_GUI.TextField( str );
          if( change != str )
          {
            vParam[i] = change;
          }
        }
        else
        if( vParam[i] is int )
        {
          int value = (int)vParam[i];
          int change = ED_GUI.IntField( value );
          if( change != value )
          {
            vParam[i] = change;
          }
        }
        else
        if( vParam[i] is float )
        {
          float value = (float)vParam[i];
          float change = ED_GUI.FloatField( value );
          if( change != value )
          {
            vParam[i] = change;
          }
        }
        else
        {
          Debug.Log( "ScriptCmd.makeParamGUI unknown param type" );
        }
      }
    }

    public static void makeCmdListGUI()
    {
      Point cmdCenter = new Point();
      Rect cmdRect;
      for( int i=0; i<ScriptCmd.typeMan.vTypeNames.Length; i++ )
      {
        cmdRect = getCmdRect( i );
        cmdCenter.x = cmdRect.centerX;
        cmdCenter.y = cmdRect.top;
        // Cells use the same grid as getCmdRect, each drawn from its top center as canvas boxes
        // are.
        ED_GUI.Box( cmdCenter, CMD_W, CMD_H, ScriptCmd.typeMan.vTypeNames[i] ); //  名稱
      }
    }
    #endregion
  }
}

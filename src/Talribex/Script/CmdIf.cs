/*
 * Two-way branch command: preWork compares one variable against a value and starts either nextCmd
 * (the yes link) or elseCmd (the no link). In the editor the yes and no tabs sit right and left of
 * the box. isClickExtLink reports which tab was hit, drawExtLinkLine shows the link being dragged,
 * and linkExtCmd stores the chosen target. elseCmd is saved as an index: makeCmdOffset fills
 * elseCmdOffset before write, and matchLinkCmd turns it back into a command after read.
 */
#define MOD1
using System;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;
using UnityEngine.UI;
using Canvas = Talribex.Editor.Canvas;
using Rect = Talribex.Geometry.Rect;

namespace Talribex.Script
{
  public class CmdIf : ScriptCmd
  {
    protected ScriptCmd elseCmd;
    /// <summary>
    /// Position of elseCmd within the owning ScriptEvent, meaningful only between makeCmdOffset and
    /// write, or between read and matchLinkCmd.
    /// </summary>
    short elseCmdOffset;

    const int YES_NO_W = 30;

    /// <summary>
    /// Link slots passed as extLinkOffset: slot 0 edits nextCmd and slot 1 edits elseCmd.
    /// </summary>
    const int LINK_OFFSET_YES = 0;
    const int LINK_OFFSET_NO  = 1;

    public CmdIf()
    {
      addParamStr( "變數" );
      addParamStr( "=" );
      addParamStr( "值" );
    }

    /// <summary>
    /// Rects are built with y growing downward from topCenter and are flipped before the hit test,
    /// the same way ScriptCmd.getClickCmd tests palette cells.
    /// </summary>
    public override bool isClickExtLink( Point mousePos, ref int extLinkOffset )
    {
      Rect rectTrue = getRectTrue();
      rectTrue.flipY();
      if( rectTrue.isTouch( mousePos ) )
      {
        extLinkOffset = LINK_OFFSET_YES;
        return true;
      }
      Rect rectFalse = getRectFalse();
      rectFalse.flipY();
      if( rectFalse.isTouch( mousePos ) )
      {
        extLinkOffset = LINK_OFFSET_NO;
        return true;
      }
      return false;
    }

    public override void preWork( ScriptEvent se, VarTable localVT )
    {
      // 目前看起來 compare flag 好像有點多餘
      string varName = vParam[0].ToString();
      string compareType;
      string valueStr;
      // When both operator and value are empty, the command tests the variable as a flag equal to
      // the string yes.
      if( isBool() )
      {
        // 布林只處理 bool 相容型態
        compareType = "=";
        valueStr = "yes";
      }
      else
      {
        compareType = vParam[1].ToString();
        valueStr    = vParam[2].ToString();
      }

      bool bFind = false;
      bool bSuccess = false;
      // varName 是不是 Quest.varName 的格式
      string[] vName = varName.ToString().Split('.');
      // Only an exact Quest.var form goes to the quest table. In that case a missing quest or a
      // missing variable goes straight to the no branch without checking the shared or local
      // tables. Names with three or more parts are looked up whole further down.
      if( vName.Length == 2 )
      {
        Quest quest = ScriptVM.questTable.getQuest( vName[0] );
        if( quest != null )
        {
          bFind = false;
          bSuccess = quest.varTable.compareVar( vName[1], 
            compareType, valueStr, out bFind );
          if( bFind )
          {
            if( bSuccess )
            {
              se.beginCmd( nextCmd, localVT );
            }
            else
            {
              se.beginCmd( elseCmd, localVT );
            }
            return;
          }
          else
          {
            se.beginCmd( elseCmd, localVT );
            return;
          }
        }
        else
        {
          se.beginCmd( elseCmd, localVT );
          return;
        }
      }

      // 當成是全域變數來用
      bFind = false;
      // Shared variables take precedence over local ones of the same name.
      bSuccess = ScriptVM.shareVT.compareVar( varName,
        compareType, valueStr, out bFind );
      if( bFind )
      {
        if( bSuccess )
        {
          se.beginCmd( nextCmd, localVT );
        }
        else
        {
          se.beginCmd( elseCmd, localVT );
        }
        return;
      }

      // 找看看是不是局部變數
      bFind = false;
      bSuccess = localVT.compareVar( varName,
        compareType, valueStr, out bFind );
      if( bFind )
      {
        if( bSuccess )
        {
          se.beginCmd( nextCmd, localVT );
        }
        else
        {
          se.beginCmd( elseCmd, localVT );
        }
        return;
      }

      // 找不到變數名稱, 怎麼辦
      Debug.Log( "CmdIf.preWork fail no var : " + varName );
      // 直接當成是 no 吧
      se.beginCmd( elseCmd, localVT );
    }

    public override void work( ScriptEvent se, VarTable localVT )
    {
    }

    public override Point getBoxSize()
    {
      return new Point( 190, 20 );
    }

    bool isBool()
    {
      // Example: params "door", "", "" give a boolean test, which getInfo shows as just door.
      return ( vParam[1].ToString().Length + vParam[2].ToString().Length ) == 0;
    }

    public override string getInfo()
    {
      if( isBool() )
      {
        return vParam[0].ToString();
      }
      else
      {
        return vParam[0].ToString() + " " + vParam[1].ToString() + " " + vParam[2].ToString();
      }
    }

    public override void onDelCmd( ScriptCmd cmd )
    {
      base.onDelCmd( cmd );
      if( elseCmd == cmd )
      {
        elseCmd = null;
      }
    }

    /// <summary>
    /// Self-links are ignored so a branch cannot point back at its own command.
    /// </summary>
    public override void linkExtCmd( ScriptCmd cmd, int offset )
    {
      if( cmd == this )
      {
        return;
      }
      if( offset == LINK_OFFSET_YES )
      {
        nextCmd = cmd;
      }
      else
      if( offset == LINK_OFFSET_NO )
      {
        elseCmd = cmd;
      }
    }

    public override void matchLinkCmd( ScriptEvent se )
    {
      base.matchLinkCmd( se );
      elseCmd  = se.getCmdOffset( elseCmdOffset );
    }

    Rect getRectTrue()
    {
      Point boxSize = getBoxSize();
      // The yes tab spans YES_NO_W units just right of the box; for the 190-wide box, x runs from
      // topCenter.x+95 to +125.
      return new Rect( 
            topCenter.x + boxSize.x/2, topCenter.y, 
            topCenter.x + boxSize.x/2 + YES_NO_W, topCenter.y + boxSize.y );
    }

    Rect getRectFalse()
    {
      Point boxSize = getBoxSize();
      return new Rect( 
            topCenter.x - boxSize.x/2-YES_NO_W, topCenter.y, 
            topCenter.x - boxSize.x/2, topCenter.y + boxSize.y );
    }

    public ScriptCmd getElseCmd()
    {
      return elseCmd;
    }

    public override void drawExtLinkLine( Canvas canvas, Point mousePos, int extLinkOffset )
    {
      if( extLinkOffset == LINK_OFFSET_YES )
      {
        makeYesLine( canvas, mousePos );
      }
      else
      if( extLinkOffset == LINK_OFFSET_NO )
      {
        makeNoLine( canvas, mousePos );
      }
    }

    void makeYesLine( Canvas canvas, Point mousePos )
    {
      Point boxSize = getBoxSize();
      // The drag line starts at the bottom middle of the yes tab, 110 units right of topCenter for
      // the 190-wide box.
      Point fromPos = new Point( 
          topCenter.x + boxSize.x/2 + YES_NO_W/2, 
          topCenter.y + boxSize.y );
      canvas.line( fromPos, mousePos, Color.red );
    }

    void makeNoLine( Canvas canvas, Point mousePos )
    {
      Point boxSize = getBoxSize();
      Point fromPos = new Point( 
          topCenter.x - boxSize.x/2 - YES_NO_W/2, 
          topCenter.y + boxSize.y );
      canvas.line( fromPos, mousePos, Color.red );
    }


    public override void drawCanvas( Canvas canvas, ScriptCmd editCmd )
    {
      drawBox( canvas, editCmd );

      Point boxSize = getBoxSize();
      Point noPos = topCenter;
      // Box positions are top-center points, so the no tab's center sits half the box width plus
      // half the tab width left of topCenter.
      noPos.x -= boxSize.x/2 + YES_NO_W/2;
      canvas.box( noPos, YES_NO_W, boxSize.y, "no", Color.grey );
     
      if( elseCmd!=null )
      {
        noPos.y += boxSize.y;
        Point toPos = elseCmd.topCenter;
        canvas.line( noPos, toPos, Color.black );
      }

      Point yesPos = topCenter;
      yesPos.x += boxSize.x/2 + YES_NO_W/2;
      canvas.box( yesPos, YES_NO_W, boxSize.y, "yes", Color.grey );
      
      if( nextCmd != null )
      {
        yesPos.y += boxSize.y;
        Point toPos = nextCmd.topCenter;
        canvas.line( yesPos, toPos, Color.black );
      }
    }

    public override void makeCmdOffset( ScriptEvent se )
    {
      base.makeCmdOffset( se );
      elseCmdOffset = se.getOffsetOfCmd( elseCmd );
    }

    public override void write( BinWriter io )
    {
      base.write( io );
      Byte ver = 1; // ver0 -> ver1, 加上了 elseCmd
      io.write( ver );
      io.write( elseCmdOffset );
    }

    public override void read( BinReader io )
    {
      base.read( io );
      Byte ver;
      io.read( out ver );
      // Version 0 data has no else link, so elseCmdOffset is left unchanged.
      if( ver >= 1 )
      {
        io.read( out elseCmdOffset );
      }
      // 舊版沒有這個參數，要自己補起來 hardCode
      while( vParam.Count < 3 )
      {
        addParamStr( "?");
      }
    }

  }
}

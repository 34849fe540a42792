/*
 * Multi-way branch: a CmdSwitch owns an ordered list of CmdCase commands, and preWork starts the
 * first case whose expected value matches the switch variable. A case's position in the list is
 * its caseOrder and gives its default expected value A, B, C and so on, so updateCaseOrder must
 * run after any change to the list. Cases are saved as command indices in CaseInfo records:
 * makeCmdOffset fills them before write, and matchLinkCmd resolves them after read.
 */
#define MOD1
using System;
using System.Collections.Generic;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;
using Canvas = Talribex.Editor.Canvas;

namespace Talribex.Script
{
  /// <summary>
  /// Pairs a case command with its index in the event, which is the form in which the link is
  /// saved.
  /// </summary>
  public class CaseInfo
  {
    public CmdCase cmdCase;
    public Int16   cmdOffset;
    public void write( BinWriter io )
    {
      Byte ver = 0;
      io.write( ver );
      io.write( cmdOffset );
    }
    public void read( BinReader io )
    {
      Byte ver = 0;
      io.read( out ver );
      io.read( out cmdOffset );
      // 應該不用重新建立 caseOrder 了
    }
  }

  public class CmdSwitch : ScriptCmd
  {
    List<CaseInfo> vCaseInfo = new List<CaseInfo>();
    const float CASE_WIDTH = 100;

    public CmdSwitch()
    {
      addParamStr( "對話選項" );
    }

    public override Point getBoxSize()
    {
      return new Point( 140, 20 );
    }

    void updateCaseOrder()
    {
      for( int i=0; i<vCaseInfo.Count; i++ )
      {
        vCaseInfo[i].cmdCase.caseOrder = i;
      }
    }

    public CmdCase addCase()
    {
      CaseInfo caseInfo = new CaseInfo();

      CmdCase newCmdCase = new CmdCase();
      newCmdCase.topCenter = topCenter;
      // The new case is placed two box heights (40 units) below the switch.
      newCmdCase.topCenter.y += getBoxSize().y*2; // 保底是 2 行的高度

      caseInfo.cmdCase = newCmdCase;
      vCaseInfo.Add( caseInfo ); // 依順序就是建立 A B C D...
      updateCaseOrder();
      return newCmdCase;
    }

    /// <summary>
    /// Equality test used for each case. It checks the shared table first, then, for a dotted name
    /// whose quest exists, that quest's table alone, then the local table. A variable found nowhere
    /// never matches.
    /// </summary>
    public static bool checkVar( string varName, string value, VarTable localVT )
    {
      // 先找全域變數, 沒有才找局部變數
      bool bFind;
      bool bCompare = ScriptVM.shareVT.compareVar( varName, "=", value, out bFind );
      if( bFind )
      {
        return bCompare;
      }
      string[] vName = varName.Split('.');
      if( vName.Length > 1 )
      {
        Quest quest = ScriptVM.questTable.getQuest( vName[0] );
        if( quest != null )
        {
          bFind = false;
          bCompare = quest.varTable.compareVar( vName[1], "=", value, out bFind );
          if( bFind )
          {
            return bCompare;
          }
          return false;
        }
      }
      if( localVT != null )
      {
        bFind = false;
        bCompare = localVT.compareVar( varName, "=", value, out bFind );
        if( bFind )
        { 
          if( bCompare )
          {
            return true;
          }
        }
      }
      return false;
    }

    public override void preWork( ScriptEvent se, VarTable localVT )
    {
      // 目前看起來 compare flag 好像有點多餘
      string varName = vParam[0].ToString();
      for( int i=0; i<vCaseInfo.Count; i++ )
      {
        // The default expected value is the case letter. A case parameter replaces it unless it is
        // empty, still the default 值, or contains @ or =. Example: cases with params 值 and 3
        // compare the variable against A and 3.
        string valueStr = ((Char)(65+i)).ToString();
        string caseEve = vCaseInfo[i].cmdCase.getParamStr( 0 );
        if( (caseEve.IndexOf("@")<0) && 
            (caseEve.IndexOf("=")<0) && 
            (caseEve!="") && 
            (caseEve!="值") )
        {
          valueStr = caseEve;
        }
        if( checkVar( varName, valueStr, localVT ) )
        {
          // The jump goes to the case command, whose preWork then moves on to its own next
          // command.
          se.beginCmd( vCaseInfo[i].cmdCase, localVT );

          return;
        }
      }

      // 都沒有找到, 無法處理
      se.beginCmd( null, localVT );
    }

    public override void work( ScriptEvent se, VarTable localVT )
    {
    }

    public override string getInfo()
    {
      return (string)vParam[0];
    }

    /// <summary>
    /// Removes the first entry that refers to the deleted case and renumbers the rest, so each
    /// later case moves up one letter.
    /// </summary>
    public override void onDelCmd( ScriptCmd cmd )
    {
      int i;
      for( i=0; i<vCaseInfo.Count; i++ )
      {
        if( vCaseInfo[i].cmdCase == cmd )
        {
          vCaseInfo.RemoveAt( i );
          break;
        }
      }
      updateCaseOrder();
    }

    public override void drawCanvas( Canvas canvas, ScriptCmd editCmd )
    {
      drawBox( canvas, editCmd );

      Point fromPos = topCenter;
      fromPos.y += getBoxSize().y;
      for( int i=0; i<vCaseInfo.Count; i++ )
      { 
        CmdCase cmdCase = vCaseInfo[i].cmdCase;
        // Lines run from the bottom center of the switch to each case's top center.
        canvas.line( fromPos, cmdCase.topCenter, Color.black );
      }
    }

    public override void matchLinkCmd( ScriptEvent se )
    {
      base.matchLinkCmd( se );
      // Case Offset
      foreach( CaseInfo caseInfo in vCaseInfo )
      {
        // The cast requires each saved offset to name a CmdCase. caseOrder is rebuilt afterwards
        // because it is not saved.
        caseInfo.cmdCase = (CmdCase)se.getCmdOffset( caseInfo.cmdOffset );
      }
      updateCaseOrder();
    }

    public override void makeCmdOffset( ScriptEvent se )
    {
      base.makeCmdOffset( se );
      foreach( CaseInfo caseInfo in vCaseInfo )
      {
        caseInfo.cmdOffset = se.getOffsetOfCmd( caseInfo.cmdCase );
      }
    }

    public override void write( BinWriter io )
    {
      base.write( io );
      Byte ver = 1;
      io.write( ver );
      // The case count is stored in a single byte.
      Byte caseCount = (Byte)vCaseInfo.Count;
      io.write( caseCount );
      foreach ( CaseInfo caseInfo in vCaseInfo)
      {
        caseInfo.write( io );
      }
    }

    public override void read( BinReader io )
    {
      base.read( io );
      Byte ver;
      io.read( out ver );
      // Version 0 data has no case list, so the current list is left as it was.
      if( ver >= 1 )
      {
        vCaseInfo.Clear();
        Byte caseCount = io.readByte();
        while( caseCount > 0 )
        {
          caseCount--;
          CaseInfo caseInfo = new CaseInfo();
          caseInfo.read( io );
          vCaseInfo.Add( caseInfo );
        }
      }
    }
  }
}

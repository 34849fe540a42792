/*
 * Branch target of a switch: CmdSwitch decides whether to jump here, and the case itself only
 * continues to its next command. The editor draws it with a letter tag taken from caseOrder.
 */
#define MOD1
using System;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;
using Canvas = Talribex.Editor.Canvas;

namespace Talribex.Script
{
  public class CmdCase : ScriptCmd
  {
    /// <summary>
    /// Set to the case's index in its switch by CmdSwitch.updateCaseOrder; it is not saved and is
    /// rebuilt when links are matched after a read.
    /// </summary>
    public int caseOrder; // CmdSwitch 用來排序的

    public CmdCase()
    {
      addParamStr( "值" );
    }

    public override Point getBoxSize()
    {
      return new Point( 140, 20 );
    }

    public override void preWork( ScriptEvent se, VarTable localVT )
    {
      // 因為 Case 是在 Swicth "下面" 的
      // 如果它獨立存在, 就依據 "和上次同步" 情況走過去
      se.beginCmd( nextCmd, localVT );
    }

    public override void work( ScriptEvent se, VarTable localVT )
    {
    }

    public override string getInfo()
    {
      return (string)vParam[0];
    }

    public override void drawCanvas( Canvas canvas, ScriptCmd editCmd )
    {
      drawBox( canvas, editCmd );
      Point boxSize = getBoxSize();
      // draw title
      Char caseAZ  = (Char)(65+caseOrder);
      Point topOfTitle = topCenter;
      topOfTitle.x -= (boxSize.x/2+boxSize.y/2);
      canvas.box( topOfTitle, boxSize.y, boxSize.y, caseAZ.ToString(), Color.gray );
      // draw next line
      if( nextCmd!=null )
      {
        Point fromPos = topCenter;
        fromPos.y += boxSize.y;
        Point toPos = nextCmd.topCenter;
        canvas.line( fromPos, toPos, Color.black );
      }
    }

    public override void write( BinWriter io )
    {
      base.write( io );
      Byte ver = 0;
      io.write( ver );
      // 應該不用寫 caseOrder 吧?!!
    }

    public override void read( BinReader io )
    {
      base.read( io );
      Byte ver;
      io.read( out ver );
    }
  }
}

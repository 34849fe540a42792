using System.Collections.Generic;
using Talribex.IO;

namespace Talribex.SideScroller
{
	// 關卡場景上要存檔的元件 (門, 拉桿, 電梯...), 依名稱寫入/讀回
	public class ComponentRWMan
	{
		List<ComponentRW> vComponent = new List<ComponentRW>();

		public void add(ComponentRW c)
		{
			if (!vComponent.Contains(c))
				vComponent.Add(c);
		}

		public void del(ComponentRW c)
		{
			vComponent.Remove(c);
		}

		public ComponentRW find(string uniqueName)
		{
			for (int i = 0; i < vComponent.Count; i++)
			{
				if (vComponent[i].getUniqueName() == uniqueName)
					return vComponent[i];
			}
			return null;
		}

		public void write(BinWriter io)
		{
			io.write(vComponent.Count);
			for (int i = 0; i < vComponent.Count; i++)
			{
				ComponentRW c = vComponent[i];
				c.preWrite();
				io.write(c.getUniqueName());
				c.write(io);
				c.afterWrite();
			}
		}

		public void read(BinReader io)
		{
			int count;
			io.read(out count);
			for (int i = 0; i < count; i++)
			{
				string name;
				io.read(out name);
				ComponentRW c = find(name);
				if (c == null)
				{
					// 場景沒有這個元件, 後面的資料無法對齊
					TDebug.Log("ComponentRWMan.read: no component " + name);
					return;
				}
				c.read(io);
			}
		}
	}
}

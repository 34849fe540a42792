// ObjPool<T> 回收再用的物件: 取出時 _construct, 放回時 _destruct
public interface PoolObj
{
    void _construct();
    void _destruct();
}

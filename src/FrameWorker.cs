/*
 * Tree of queued work callbacks drained one step per doWork call, with nodes taken from and
 * returned to a shared pool. A node runs its own callback once, then advances only its first
 * child; a child is released and removed once it reports NO_WORK, so siblings run strictly in the
 * order they were added.
 */
using System;
using System.Collections.Generic;

public class FrameWorker {
    public enum RESULT {
        NO_WORK,
        HAS_WORK,
    }

    public delegate void FN_WORK();

    private FN_WORK fnWork;
    private string  info;
    private Object  param;

    static private ObjPool2<FrameWorker>  Pool = new ObjPool2<FrameWorker>("FrameWorker");
    /// <summary>
    /// Set to the child being run, so that child's callback can fetch its own param through
    /// GetCurWorker().getParam().
    /// </summary>
    static private FrameWorker curWorker;
    static private FrameWorker rootFrameWorker;

    static public FrameWorker Query() {
        return Pool.Query();
    }

    static public void Release(FrameWorker fw) {
        Pool.Release(fw);
    }

    private List<FrameWorker> vChildWorker = new List<FrameWorker>();

    public FrameWorker() {
        rootFrameWorker = this;
    }

    private void init(FN_WORK _fnWork, string _info) {
        fnWork = _fnWork;
        info   = _info;
    }

    private void init(FN_WORK _fnWork, string _info, Object _param) {
        fnWork = _fnWork;
        info   = _info;
        param  = _param;
    }

    public object getParam() {
        return param;
    }

    public void addWork(FN_WORK fnWork, string info) {
        FrameWorker fw = Query();
        fw.init(fnWork, info);
        
        vChildWorker.Add(fw);
    }

    public void addWork(FN_WORK fnWork, string info, Object param) {
        FrameWorker fw = Query();
        fw.init(fnWork, info, param);

        vChildWorker.Add(fw);
    }

    static public FrameWorker GetCurWorker() {
        return curWorker;
    }

    private void release() {
        fnWork = null;
        info   = null;
        param  = null;
    }

    /// <summary>
    /// Example: a node with children A and B, neither having sub-work, returns HAS_WORK after the
    /// first call (A ran and was removed) and NO_WORK after the second (B ran).
    /// </summary>
    public RESULT doWork() {
        if (fnWork != null) {
            fnWork();
        }

        // Cleared so later calls skip the callback and only advance children.
        fnWork = null;
        
        if (vChildWorker.Count == 0) {
            return RESULT.NO_WORK;
        }

        curWorker = vChildWorker[0];
        if (curWorker.doWork() == RESULT.NO_WORK) {
            if (curWorker != null) {
                Release(curWorker);

                vChildWorker.RemoveAt(0);
                curWorker.release();
            }
            
            curWorker = null;
        }

        if (vChildWorker.Count > 0) {
            return RESULT.HAS_WORK;
        }

        return RESULT.NO_WORK;
    }
}

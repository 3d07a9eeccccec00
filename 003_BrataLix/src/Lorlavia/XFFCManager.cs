using System;

namespace BrataLix.Lorlavia
{
  /// <summary>
  /// Managed version of FFCManager. This is used for FFC management.
  /// </summary>
  class XFFCManager : IDisposable
  {
    /// <summary>
    /// Pointer to the FFC manager.
    /// </summary>
    unsafe BrataLixLib.FFCManager* pMgr;
    /// <summary>
    /// Constructor
    /// </summary>
    public unsafe XFFCManager()
    {
      // Raw native memory is allocated first and constructed in place afterwards. The size passed
      // here must match the size passed to delete in the constructor and in Cleanup.
      BrataLixLib.FFCManager* pWork=(BrataLixLib.FFCManager*)Module1.@new(8);
      bool constructed=false;
      BrataLixLib.FFCManager* pNew;
      try
      {
        if( pWork!=null )
        {
          pNew = pWork->Construct();
        }
        else
        {
          pNew = null;
        }
        // This is reached only if Construct returns without throwing. If Construct throws, the
        // finally block frees the raw block and the exception propagates.
        constructed = true;
      }
      finally
      {
        if( !constructed )
        {
          // This frees memory that was never constructed, so it is not paired with Destroy.
          Module1.delete(pWork,8);
        }
      }
      // pMgr stays null if the allocation returned null.
      pMgr = pNew;
    }
    /// <summary>
    /// Cleans up the object.
    /// </summary>
    private unsafe void Cleanup()
    {
      // Destroy runs before delete, and pMgr is then set to null, so a second Cleanup from Dispose
      // or the finalizer does nothing.
      BrataLixLib.FFCManager* pMgrX=pMgr;
      if( pMgrX!=null )
      {
        pMgrX->Destroy();
        Module1.delete(pMgrX,8);
        pMgr = null;
      }
    }
    /// <summary>
    /// Finalizer
    /// </summary>
    ~XFFCManager()
    {
      Cleanup();
    }
    /// <summary>
    /// Left tail threshold.
    /// </summary>
    public unsafe double LeftTailThreshold
    {
      get{ return pMgr->Threshold; }
      set{ pMgr->Threshold = value; }
    }
    /// <summary>
    /// Resizes the object.
    /// </summary>
    public unsafe bool Resize(int size, int width, int height)
    {
      // Offset and gain totals are cleared only after a successful resize, so images collected at
      // the old size are not mixed with new ones. When Resize fails, the totals are left as they
      // were.
      bool bOK = pMgr->Resize(size, width, height);
      if( bOK )
      {
        pMgr->ClearOffsetTotal();
        pMgr->ClearGainTotal();
      }
      return bOK;
    }
    /// <summary>
    /// Adds an offset image.
    /// </summary>
    /// <param name="unpackedImage">An unpacked image.</param>
    public unsafe void AddOffsetImage(IImageInfo unpackedImage)
    {
      // The argument must be a RawImage; any other IImageInfo throws InvalidCastException at this
      // cast.
      pMgr->AddOffsetImage((LorlaviaCommon.XImage*)((RawImage)unpackedImage).GetXImagePtr());
    }
    /// <summary>
    /// Adds a gain image.
    /// </summary>
    /// <param name="unpackedImage">An unpacked image.</param>
    public unsafe void AddGainImage(IImageInfo unpackedImage)
    {
      pMgr->AddGainImage((LorlaviaCommon.XImage*)((RawImage)unpackedImage).GetXImagePtr());
    }
    /// <summary>
    /// Gets the offset map.
    /// </summary>
    public unsafe IImageInfo OffsetMap
    {
      // Each get creates a new RawImage over the manager's current offset total, using Shallow
      // copy mode.
      get{ return new RawImage(pMgr->GetOffsetTotal(),RawImage.PixelCopyMode.Shallow); }
    }
    /// <summary>
    /// Protected implementation of Dispose pattern.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
      // Both branches run the same Cleanup, which is safe to repeat because pMgr is nulled.
      if (disposing)
      {
        Cleanup();
      }
      else
      {
        Cleanup();
      }
    }
    /// <summary>
    /// Disposer.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      // Cleanup has already run, so the finalizer is not needed.
      GC.SuppressFinalize(this);
    }
  }
}

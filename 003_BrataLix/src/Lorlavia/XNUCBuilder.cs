using System;

namespace BrataLix.Lorlavia
{
  /// <summary>
  /// Managed version of NUCBuilder.  This is used for NUC management.
  /// </summary>
  class XNUCBuilder : IDisposable
  {
    /// <summary>
    /// Pointer to the native class
    /// </summary>
    unsafe BrataLixLib.NUCBuilder* pMgr;
    /// <summary>
    /// Constructor
    /// </summary>
    public unsafe XNUCBuilder(int width,int height)
    {
      //alloc native class
      BrataLixLib.NUCBuilder* pWork=(BrataLixLib.NUCBuilder*)Module1.@new(32);
      // The same in-place construction pattern applies: 32 bytes are allocated here, and Cleanup
      // must delete the same 32 bytes.
      bool constructed=false;
      BrataLixLib.NUCBuilder* pNew;
      try
      {
        if( pWork!=null )
        {
          // The map dimensions are fixed at construction from width and height.
          pNew = pWork->Construct(width,height);
        }
        else
        {
          pNew = null;
        }
        constructed = true;
      }
      finally
      {
        if( !constructed )
        {
          // Only raw memory is freed here, because Construct did not complete.
          Module1.delete(pWork,32);
        }
      }
      pMgr = pNew;
    }
    /// <summary>
    /// Cleans up the object.
    /// </summary>
    private unsafe void Cleanup()
    {
      BrataLixLib.NUCBuilder* pMgrX=pMgr;
      if( pMgrX!=null )
      {
        pMgrX->Destroy();
        // Destroy must run before delete, and pMgr is nulled to make repeated cleanup a no-op.
        Module1.delete(pMgrX,32);
        pMgr = null;
      }
    }
    /// <summary>
    /// Finalizer
    /// </summary>
    ~XNUCBuilder()
    {
      Cleanup();
    }
    /// <summary>
    /// Calculates the map.
    /// </summary>
    /// <returns>An RawImage.</returns>
    public unsafe IImageInfo CalculateMap()
    {
      // Returns a new RawImage in Shallow copy mode on each call.
      return new RawImage((LorlaviaCommon.XImage*)pMgr->CalculateMap(),RawImage.PixelCopyMode.Shallow);
    }
    /// <summary>
    /// Protected implementation of Dispose pattern.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Both paths call Cleanup, which is idempotent.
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
      GC.SuppressFinalize(this);
    }
  }
}

using System;

namespace BrataLix.Lorlavia
{
  /// <summary>
  /// Managed version of NUCEngine.  This is used for NUC management.
  /// </summary>
  class XNUCEngine : IDisposable
  {
    /// <summary>
    /// Pointer to the native class
    /// </summary>
    unsafe BrataLixLib.NUCEngine* pMgr;
    /// <summary>
    /// Constructor
    /// </summary>
    public unsafe XNUCEngine()
    {
        // No native engine exists until LoadData is called, so Apply must not be called before
        // then.
        pMgr = null;
    }
    /// <summary>
    /// Cleans up the object.
    /// </summary>
    private unsafe void Cleanup()
    {
      BrataLixLib.NUCEngine* pMgrX=pMgr;
      if( pMgrX!=null )
      {
        pMgrX->Destroy();
        Module1.delete(pMgrX,16);
        pMgr = null;
      }
    }
    /// <summary>
    /// Loads the data.
    /// </summary>
    public unsafe void LoadData(IImageInfo nucFactorsImage)
    {
      // Any previously loaded engine is destroyed before a new one is built, so each call replaces
      // the earlier factors.
      BrataLixLib.NUCEngine* pMgrX=pMgr;
      if( pMgrX!=null )
      {
        pMgrX->Destroy();
        Module1.delete(pMgrX,16);
        pMgr = null;
      }
      // The factors image must be a RawImage, otherwise this cast throws.
      XImageLib.CRawImage* pImage=(XImageLib.CRawImage*)((RawImage)nucFactorsImage).GetXImagePtr();
      //alloc native class
      BrataLixLib.NUCEngine* pWork=(BrataLixLib.NUCEngine*)Module1.@new(16);
      bool constructed=false;
      BrataLixLib.NUCEngine* pNew;
      try
      {
        if( pWork!=null )
        {
          pNew = pWork->Construct(pImage,2);
        }
        else
        {
          pNew = null;
        }
        constructed = true;
      }
      finally
      {
        // Memory is freed without Destroy only when Construct threw.
        if( !constructed )
        {
          Module1.delete(pWork,16);
        }
      }
      pMgr = pNew;
    }
    /// <summary>
    /// Applies.
    /// </summary>
    /// <param name="source">Source image</param>
    /// <param name="dest">Destination image</param>
    public unsafe void Apply(IImageInfo source,IImageInfo dest)
    {
      // Both images must be RawImage instances.
      pMgr->Apply(((RawImage)source).GetXImage(),((RawImage)dest).GetXImage());
    }
    /// <summary>
    /// Protected implementation of Dispose pattern.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      // Native memory is released only on an explicit Dispose.
      if (disposing)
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

namespace Ixtarex.Engine
{
  using Ixtarex.Templates;
  using System;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Threading.Tasks;
  using Ixtarex.Logs;
  using Ixtarex.Aspects;

  public class GameObjectPool : IDisposable
  {
    private bool recycle;

    private bool mandatory;

    private GameObject parent;

    private World world;

    private int maxSize;

    private TObject template;

    private int minSize;

    private ObjectPool<GameObjectPool.PooledGameObject> pool;

    /// <summary>
    /// Each thread has its own stack, so a value pushed on one thread is invisible to pools used on
    /// another. A push and its matching pop must happen on the same thread.
    /// </summary>
    private static System.Threading.ThreadLocal<System.Collections.Generic.Stack<bool>> asynchronous;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static GameObjectPool()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GameObjectPool(World world, TObject template)
    {
    }

    public bool Recycle
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public bool Mandatory
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public TObject Template
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    public int MinSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int MaxSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public int UsedCount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetUsage()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Preload()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Reset()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clean()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DestroyGameObject(GameObjectPool.PooledGameObject pooledObject)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnspawnAll()
    {
    }

    public ObjectPoolUsageInfo UsageInfo
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    public GameObject Parent
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public World World
    {
      get;
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set;
    }

    private class PooledGameObject : IDisposable
    {
      private const int MaxConcurrentCreateAsync = 8;

      /// <summary>
      /// This is static, so its count is shared by every pooled object of every pool, not kept per
      /// pool.
      /// </summary>
      private static SemaphoreSlim concurrentCreateAsyncs;

      private World world;

      private TObject template;

      private Task<GameObject> task;

      /// <summary>
      /// Cancelling signals only tokens taken from this source. Once the task has finished,
      /// cancelling has no effect on it.
      /// </summary>
      private CancellationTokenSource cancellation;

      [MethodImpl(MethodImplOptions.NoInlining)]
      static PooledGameObject()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public PooledGameObject(World world, TObject template, bool asynchronous)
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void Create(bool asynchronous)
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void Destroy()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose()
      {
      }

      public bool IsAsynchronous
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
      }

      /// <summary>
      /// Reading Result before the task finishes blocks the caller. If creation failed or was
      /// cancelled, Result throws an AggregateException.
      /// </summary>
      public Task<GameObject> Task
      {
        get;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set;
      }

      public GameObject GameObject
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
      }

      public Ixtarex.Engine.Time SpawnDate
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
        }
      }
    }
  }
}

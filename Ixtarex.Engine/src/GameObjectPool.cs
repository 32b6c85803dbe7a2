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
    /// The instances the pool made, in order; each sleeps (disabled) under the parent.
    /// </summary>
    private List<GameObjectPool.PooledGameObject> instances = new List<GameObjectPool.PooledGameObject>();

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
      // Instances made later hang under the world's level components unless a parent is set.
      this.World = world;
      this.template = template;
      this.parent = world.LevelComponents;
    }

    public bool Recycle
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        recycle = value;
      }
    }

    public bool Mandatory
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        mandatory = value;
      }
    }

    public TObject Template
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return template; }
    }

    /// <summary>
    /// The pool holds at least this many instances: setting it makes the missing ones at once.
    /// </summary>
    public int MinSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (minSize == 0 && InitialSize == 0)
          InitialSize = value;
        minSize = value;
        Preload();
      }
    }

    /// <summary>
    /// The pool never holds more instances than this (0: no bound).
    /// </summary>
    public int MaxSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        maxSize = value;
      }
    }

    /// <summary>
    /// The game objects of the pool, in the order they were made.
    /// </summary>
    public IReadOnlyList<GameObject> Instances
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return instances.ConvertAll(instance => instance.GameObject);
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
      // Every instance of the pool is destroyed.
      foreach (var instance in instances.ToArray())
        DestroyGameObject(instance);
    }

    /// <summary>
    /// The pool's handle in the world: the pool itself, which the world disposes as it goes.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IDisposable GetHandle(World world)
    {
      return this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Preload()
    {
      while (instances.Count < minSize && (maxSize <= 0 || instances.Count < maxSize))
      {
        var instance = new GameObjectPool.PooledGameObject(World, template, false);
        instance.GameObject.Parent = parent;
        instance.GameObject.MyPooledInstance = new PooledInstance(this, instance.GameObject);
        instances.Add(instance);
        PeekSize = System.Math.Max(PeekSize, instances.Count);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Reset()
    {
    }

    /// <summary>
    /// The pool goes back to the size given: it becomes its minimum, the instances above it go and
    /// the missing ones are made.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset(int size)
    {
      minSize = size;
      Clean();
      Preload();
    }

    /// <summary>
    /// The minimum size the pool was first given.
    /// </summary>
    public int InitialSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
      private set;
    }

    /// <summary>
    /// The most instances the pool has held at once.
    /// </summary>
    public int PeekSize
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
      private set;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clean()
    {
      // The instances above the minimum size go.
      while (instances.Count > minSize)
        DestroyGameObject(instances[instances.Count - 1]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DestroyGameObject(GameObjectPool.PooledGameObject pooledObject)
    {
      instances.Remove(pooledObject);
      pooledObject.Dispose();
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
        parent = value;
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
        this.world = world;
        this.template = template;
        Create(asynchronous);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void Create(bool asynchronous)
      {
        // The instance is made from the template and sleeps (disabled) until it is used.
        GameObject gameObject = (GameObject)TemplateActivator.Create(template, typeof(GameObject), new TemplateContext());
        gameObject.Enabled = false;
        Task = System.Threading.Tasks.Task.FromResult(gameObject);
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void Destroy()
      {
        if (Task != null && Task.IsCompleted)
          Task.Result.Destroy();
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Dispose()
      {
        Destroy();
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
        get { return Task.Result; }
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

  /// <summary>
  /// A pool of a manager's world that makes its objects anew: an object given back is not kept
  /// for reuse (ObjectPoolComponent.IsForPreloading).
  /// </summary>
  public class ObjectPool : GameObjectPool
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ObjectPool(SynchronizationComponent manager, TObject template, int minSize, int maxSize) : base(manager.World, template)
    {
      MinSize = minSize;
      MaxSize = maxSize;
      Recycle = false;
    }
  }

  /// <summary>
  /// A pool of a manager's world that keeps the objects given back asleep (disabled) for reuse.
  /// </summary>
  public class SleepingObjectPool : GameObjectPool
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SleepingObjectPool(SynchronizationComponent manager, TObject template, int minSize, int maxSize) : base(manager.World, template)
    {
      MinSize = minSize;
      MaxSize = maxSize;
      Recycle = true;
    }
  }
}

/*
 * Runs the registered preload tasks once, instantiates and immediately destroys every object they
 * collect, then calls back. Tasks fill one shared list in order, and PreloadObjects works through
 * it only after all of them have run. Only one run can be in progress at a time, and the task list
 * is emptied when a run ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractPreloaderController : MonoBehaviour
{
	private         Log4Unity   _logger;
	private         Coroutine   coroutine;
	private readonly List<IPreloaderTask> tasks = new List<IPreloaderTask>();

	public Log4Unity logger
	{
		get
		{
			if(_logger == null)
			{
				_logger = Log4Unity.GetLogger(GetType());
			}
			return _logger;
		}
	}

	public void Add( IPreloaderTask task )
	{
		if ( task != null )
		{
			tasks.Add( task );
		}
	}

	public void Preload( Action callback)
	{
		if ( coroutine == null )
		{
			// A second call during a run is logged and dropped, and its callback is never called.
			coroutine = StartCoroutine( PreloadCoroutine( callback ) );
		}
		else
		{
			logger.Error( "Preload: can't start because previous preload operation was started" );
		}
	}

	private IEnumerator PreloadCoroutine( Action callback )
	{
		List< UnityEngine.Object > preloadList = new List<UnityEngine.Object>();
		try
		{
			for ( int i = 0; i < tasks.Count; i++ )
			{
				if ( tasks[ i ] != null )
				{
					yield return tasks[ i ].CollectPreloadObjects( preloadList );;
				}
			}

			// Yielded, so PreloadObjects runs as a nested coroutine inside this one.
			yield return PreloadObjects( preloadList );
		}
		finally
		{
			// Runs when the coroutine finishes or a task throws: it clears the tasks, allows a new
			// Preload and fires the callback.
			tasks.Clear();
			coroutine = null;
			if ( callback != null )
			{
				callback();
			}
		}
	}

	private IEnumerator PreloadObjects( List<UnityEngine.Object> prefabs )
	{
		int preloadCount = 0;
		for( int i = 0; i < prefabs.Count; i++ )
		{
			UnityEngine.Object prefab = prefabs[ i ];
			if ( prefab == null )
			{
				continue;
			}
			UnityEngine.Object instance = UnityEngine.Object.Instantiate( prefab );
			// On console and mobile, a frame is yielded after each instantiate and after each
			// destroy to spread the cost over frames.
			if ( Defines.isConsole || Defines.isMobile )
			{
				yield return null;
			}
			if ( instance != null )
			{
				if ( instance is GameObject )
				{
					UnityEngine.Object.Destroy( instance as GameObject );
				}
				else if ( instance is Component )
				{
					UnityEngine.Object.Destroy( (instance as Component).gameObject );
				}
				else
				{
					UnityEngine.Object.Destroy( instance );
				}
				instance = null;
				preloadCount++;
				if ( Defines.isConsole || Defines.isMobile )
				{
					yield return null;
				}
			}
		}
		// Null entries are skipped but still count in the total, so five entries with one null log
		// "4 of 5".
		logger.Debug( "PreloadObjects: preloaded " + preloadCount + " of " + prefabs.Count + " objects" );
	}
}

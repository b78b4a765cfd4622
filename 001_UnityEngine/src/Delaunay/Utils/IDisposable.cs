/*
 * Declares its own Dispose contract in Delaunay.Utils, a type distinct from System.IDisposable
 * despite sharing its name.
 */
using System;
using UnityEngine;
using Delaunay.Geo;

namespace Delaunay.Utils
{
	public interface IDisposable
	{
		void Dispose();
	}
}

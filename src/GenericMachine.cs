/*
 * Class with a static instance list and a behaviour pool whose entries each hold a
 * _hasCachedIsBlocked flag.
 */
using System.Collections.Generic;

public class GenericMachine
{
	public static List<GenericMachine> _instances = new List<GenericMachine>();

	public PooledBehaviour[] _behaviourPool = new PooledBehaviour[0];

	public class PooledBehaviour
	{
		public bool _hasCachedIsBlocked;
	}
}

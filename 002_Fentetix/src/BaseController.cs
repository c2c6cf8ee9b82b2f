/*
 * Base for per-frame controllers: Update does nothing here, and Enter/ExitCoffeeCraze only toggle
 * the isCoffeeCraze flag.
 */
using UnityEngine;

public class BaseController
{
	#region Properties

	public bool isCoffeeCraze { get; protected set;  }
	#endregion

	#region Methods

	public virtual void Update(float p_time)
	{
	}

	public virtual void EnterCoffeeCraze()
	{
		isCoffeeCraze = true;
	}

	public virtual void ExitCoffeeCraze()
	{
		isCoffeeCraze = false;
	}

	#endregion
}

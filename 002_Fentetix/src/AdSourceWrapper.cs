/*
 * Base for an ad network adapter: every method is a no-op and the readiness queries report false,
 * so subclasses override what their network supports. The constructor calls the virtual _Init, so
 * an override of it runs before the subclass constructor body.
 */
using UnityEngine;

public class AdSourceWrapper
{
	public AdSourceWrapper()
	{
		_Init();
	}

	public virtual void SetupWithId(string p_id)
	{

	}

	public virtual void HandleApplicationPause(bool isPaused)
	{

	}

	public virtual void ShowAd(AdPlacements adPlacementSource)
	{

	}

	public virtual bool IsAdTypeReady(AdPlacementType p_type)
	{
		return false;
	}

	public virtual void LoadAd(AdPlacementType p_type)
	{
	}

	public virtual void ShowOfferwall()
	{
	}

	public virtual bool IsOfferwallEnabled()
	{
		return false;
	}

	public virtual void CheckOfferwallCredits()
	{
	}

	protected virtual void _Init()
	{

	}
}

/*
 * A UIScreen subclass with no members of its own, so it behaves exactly as the base screen.
 */
using DG.Tweening;
using UnityEngine;

public class UIScreenStub : UIScreenManager.UIScreen
{

}

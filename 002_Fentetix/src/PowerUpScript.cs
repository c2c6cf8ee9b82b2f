/*
 * Tags a scene object with one PowerUp value set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpScript : MonoBehaviour
{

    public PowerUp PowerUpType;

}

public enum PowerUp
{
    Magnet, DoubleCoins, InstantFlipper, InstantLauncher
}

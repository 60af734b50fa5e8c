/*
 * Turns the "Yelling" animator bool on or off for the good and the evil character separately.
 */
using UnityEngine;

public class EvilAndGoodCharacters : MonoBehaviour
{
    public Animator GoodCharachterAnimator;
    public Animator EvilCharachterAnimator;

    public void GoodCharacterAngery(bool value)
    {
        GoodCharachterAnimator.SetBool("Yelling", value);
    }

    public void EvilCharacterAngery(bool value)
    {
        EvilCharachterAnimator.SetBool("Yelling", value);
    }
}

/*
 * Holds four Animators and plays one fixed-named state on each through its own method. Start plays
 * the practice state so it runs from the beginning.
 */
using UnityEngine;

public class ColorRummyAnimation : MonoBehaviour
{
    public Animator practice, pool, point, deal;

    private void Start()
    {
        Practice();
    }

    public void Practice()
    {
        practice.Play("Practice");
    }
    public void Point()
    {
        point.Play("Point");
    }
    public void Pool()
    {
        pool.Play("Pool");
    }
    public void Deal()
    {
        deal.Play("Deal");
    }
}

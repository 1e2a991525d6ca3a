using UnityEngine;

public class ShineEffectHorizontal : MonoBehaviour
{
    public float HorizontalSpeed = 1f; // The speed in which the individual object will shine
    public float MaxHorizontalPosition = 200f; // This is the position in X Axis and when it reaches this position, it reset back to initial X Axis position
    public float MinHorizontalPosition = -200f; 

    private RectTransform rectTransform;

    private void Start()
    {
        // Needs a RectTransform, so this only works on UI objects.
        rectTransform = GetComponent<RectTransform>();
    }
    private void Update()
    {
        Vector2 position = rectTransform.anchoredPosition;
        // Moves HorizontalSpeed units per second; past MaxHorizontalPosition it jumps to
        // MinHorizontalPosition, so the shine loops.
        position.x += HorizontalSpeed * Time.deltaTime;
        if (position.x > MaxHorizontalPosition)
        {
            position.x = MinHorizontalPosition;
        }


        rectTransform.anchoredPosition = position;
    }
}

/*
 * Scrolls a conveyor belt's texture so the belt appears to move. ConveyorComponent sets Speed from
 * its own speed and slope, calls Init once and Execute every obstacle update.
 */
using UnityEngine;

public class ConveyorBeltAnimation : MonoBehaviour
{
    private Material _material;
    private Vector2 _offset;

    /// <summary>
    /// Texture units scrolled per second along the belt.
    /// </summary>
    public float Speed { get; set; }

    /// <summary>
    /// Takes the belt's material and starts from its current texture offset.
    /// </summary>
    public void Init()
    {
        Renderer belt = GetComponent<Renderer>();
        _material = belt != null ? belt.material : null;
        _offset = _material != null ? _material.mainTextureOffset : Vector2.zero;
    }

    /// <summary>
    /// Advances the texture offset by one frame of Speed, wrapping it within 0..1.
    /// </summary>
    public void Execute()
    {
        _offset.x = Mathf.Repeat(_offset.x + Speed * Time.deltaTime, 1f);
        if (_material != null)
        {
            _material.mainTextureOffset = _offset;
        }
    }
}

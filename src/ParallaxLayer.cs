/*
 * Moves this layer each frame by a share of the camera's movement since the last frame. With
 * distance 50, a 2-unit camera move shifts the layer 1 unit. A negative distance moves it the
 * opposite way.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    Transform camTransform;
    Vector3 previousCamPos;

    [Range(-100f, 100f)]
    public float distance;


    void Start()
    {
        camTransform = Camera.main.transform;
        previousCamPos = camTransform.position;
    }

    private void LateUpdate()
    {
        Vector3 parallax = camTransform.position - previousCamPos;
        float parallaxEffect = distance / 100f;
        transform.position = transform.position + parallax * parallaxEffect;

        previousCamPos = camTransform.position;
    }
}

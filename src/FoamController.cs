/*
 * Sizes a ship's foam particles each frame from the ShipMoveComponent two levels up the hierarchy.
 * The size is zero when _active is false and the minimum while the ship is idle. It grows toward
 * maxStartSize while the ship both moves and rotates.
 */
using UnityEngine;

public class FoamController : MonoBehaviour {
    public float minStartSize;
    public float deltaSize;
    public float maxStartSize;
    public bool _active = false;
    void Start()
    {
        parentShipController = transform.parent.parent.GetComponent<ShipMoveComponent>();
        this.particleSystem.startSize = minStartSize;
    }

    void Update()
    {
        if (_active)
        {
            if (!parentShipController.shipIsMoving() && !parentShipController.shipIsRotating())
            {
                if (this.particleSystem.startSize != minStartSize)
                {
                    this.particleSystem.startSize = minStartSize;
                }
            }
            else
            {
                // Moving or rotating alone leaves the size unchanged. It grows only when both
                // hold, by deltaSize per frame, and it can pass maxStartSize by up to one step.
                if (parentShipController.shipIsMoving() && parentShipController.shipIsRotating()
                    && this.particleSystem.startSize < maxStartSize) {
                        this.particleSystem.startSize += deltaSize;
                }
            }
        }
        else
        {
            this.particleSystem.startSize = 0;

        }
    }

    ShipMoveComponent parentShipController;

}

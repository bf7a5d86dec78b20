/*
 * Turns pointer presses and drags on a UI image into a stick vector clamped to unit length, stores
 * it in x and z, and moves the child image as the handle. Horizontal and Vertical pass it to
 * RingControl and fall back to Input axes where a component is zero. Releasing the pointer keeps
 * the last vector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{

    private Image bgImg;
    private Image joystickImg;

    private Vector3 inputVector;

    void Start()
    {

        bgImg = GetComponent<Image>();
        joystickImg = transform.GetChild(0).GetComponent<Image>();

    }

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImg.rectTransform, ped.position, ped.pressEventCamera, out pos))
        {

            pos.x = (pos.x / bgImg.rectTransform.sizeDelta.x);
            pos.y = (pos.y / bgImg.rectTransform.sizeDelta.y);

            // The +1 and -1 recentre a rect whose local x spans -1..0 and y 0..1 of its size; e.g.
            // local (-w/2, h/2) gives (0,0,0).
            inputVector = new Vector3(pos.x * 2 + 1, 0, pos.y * 2 - 1);
            inputVector = (inputVector.magnitude > 1.0f) ? inputVector.normalized : inputVector;

            //Move Joystick Image
            joystickImg.rectTransform.anchoredPosition = new Vector3(inputVector.x * (bgImg.rectTransform.sizeDelta.x * 4/9), 
                inputVector.z * (bgImg.rectTransform.sizeDelta.y * 4 / 9));
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        OnDrag(ped);
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
    }

    public float Horizontal()
    {
        // An exact 0 defers to the keyboard or gamepad axis.
        if(inputVector.x != 0)
            return inputVector.x;
        else
                return Input.GetAxis("Horizontal");
    }

    public float Vertical()
    {
        if (inputVector.z != 0)
            return inputVector.z;
        else
            return Input.GetAxis("Vertical");
    }

}

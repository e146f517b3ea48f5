/*
 * On click, closes the parent RadialMenu and starts moving its building; without a parent menu
 * nothing happens.
 */
using UnityEngine;

public class StartMove : MonoBehaviour {

    void OnClick() {
        if (transform.parent != null) {
            RadialMenu menu = transform.parent.gameObject.GetComponent<RadialMenu>();
            
            if (menu != null) {
                menu.Close();
                menu.Building.StartMove();
            }
        }
    }
}

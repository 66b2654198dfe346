/*
 * Restricts a selected UIInput: input not found within Permit is removed from the value, so with
 * Permit "0123456789" a typed "a" is stripped, while an empty Permit allows everything.
 */
using UnityEngine;

public class InputCharacterControl : MonoBehaviour
{
    public string Permit = string.Empty;

    void OnInput(string input)
    {
        UIInput component = this.gameObject.GetComponent<UIInput>();
        if (null == component)
        {
            return;
        }

        if (!component.isSelected)
        {
            return;
        }

        // 空，不限制
        if (Permit.Length == 0)
        {
            return;
        }

        if (!Permit.Contains(input))
        {
            component.value = component.value.Replace(input, string.Empty);
        }
    }
};

using System;
using UnityEngine;

/// <summary>
/// Debug screen widget that changes one value; what it changes is not known from the code.
/// </summary>
public class UIDebugValueChanger : MonoBehaviour {

    public void Activate() {
        throw new NotImplementedException();
    }
}

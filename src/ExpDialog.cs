/*
 * A dialog subclass with empty Start and Update hooks.
 */
using UnityEngine;

public class ExpDialog : Dialog
{
    void Start()
    {

    }

    void Update()
    {

    }
}

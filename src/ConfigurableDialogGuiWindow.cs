/*
 * Empties Start, so the inherited GuiWindow start-up logic does not run here.
 */
using UnityEngine;

public class ConfigurableDialogGuiWindow : GuiWindow {
	protected override void Start ()
	{
	}	
}

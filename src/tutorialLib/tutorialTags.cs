/*
 * Defines how a tutorial step is clicked and the tag strings that mark tutorial targets.
 */
using UnityEngine;

namespace tutorialLib
{
	public enum TutorialClickTypes
	{
		NoneClick,
		OnPointerClick,
		OnPointerUp,
		OnPointerDown
		
	}
	public static class TutorialTags
	{
		public const string TutorialAim = "TutorAim";
		public const string TutorialObject = "TutorObject";
	}
}

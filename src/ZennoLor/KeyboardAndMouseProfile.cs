/*
 * Defines an InControl custom device profile that lets the keyboard drive a virtual controller on
 * Windows, Mac and Linux. The constructor fills in the profile's name, description, platforms,
 * sensitivity, dead zones and two mapping tables. Three keys become digital action buttons, and
 * WASD plus the arrow keys each push one direction of the left stick.
 */
using UnityEngine;

namespace ZennoLor {
    public class KeyboardAndMouseProfile : InControl.CustomInputDeviceProfile {
        public KeyboardAndMouseProfile() {
            Name = "Keyboard/Mouse";
            Meta = "A keyboard and mouse combination profile appropriate for FPS.";
			 
            // Only these platform names let the profile apply.
            SupportedPlatforms = new[] {
                "Windows",
                "Mac",
                "Linux"
            };

            // Full sensitivity with a zero lower and full upper dead zone leaves key input
            // unscaled, so a held key reads as the full value 1.
            Sensitivity = 1.0f;
            LowerDeadZone = 0.0f;
            UpperDeadZone = 1.0f;

            // Each button mapping turns one key into an action button: Space to Action1, E to
            // Action2 and Q to Action3.
            ButtonMappings = new[]{
                new InControl.InputControlMapping {
                    Handle = "Jump",
                    Target = InControl.InputControlType.Action1,
                    Source = KeyCodeButton(KeyCode.Space)
                },
				new InControl.InputControlMapping {
					Handle = "TnT",
					Target = InControl.InputControlType.Action2,
					Source = KeyCodeButton(KeyCode.E)
				},
				new InControl.InputControlMapping {
					Handle = "ExtraFuel",
					Target = InControl.InputControlType.Action3,
					Source = KeyCodeButton(KeyCode.Q)
				}
            };
            // Each stick direction has two key sources, a letter and an arrow, so holding either A
            // or LeftArrow drives LeftStickLeft and both layouts move the stick.
            AnalogMappings = new[] {
                new InControl.InputControlMapping {
                    Handle = "Move X Left",
                    Target = InControl.InputControlType.LeftStickLeft,
                    Source = KeyCodeButton( KeyCode.A )
                },
				new InControl.InputControlMapping {
                    Handle = "Move X Left Alt",
                    Target = InControl.InputControlType.LeftStickLeft,
					Source = KeyCodeButton( KeyCode.LeftArrow )
                },
				 new InControl.InputControlMapping {
                    Handle = "Move X Right",
                    Target = InControl.InputControlType.LeftStickRight,
                    Source = KeyCodeButton( KeyCode.D )
                },
				new InControl.InputControlMapping {
                    Handle = "Move X Right Alt",
                    Target = InControl.InputControlType.LeftStickRight,
					Source = KeyCodeButton( KeyCode.RightArrow )
                },
                 new InControl.InputControlMapping {
                    Handle = "Move Y Up",
                    Target = InControl.InputControlType.LeftStickUp,
                    Source = KeyCodeButton( KeyCode.W )
                },
				new InControl.InputControlMapping {
                    Handle = "Move Y Up Alt",
                    Target = InControl.InputControlType.LeftStickUp,
					Source = KeyCodeButton( KeyCode.UpArrow )
                },
                new InControl.InputControlMapping {
                    Handle = "Move Y Down",
                    Target = InControl.InputControlType.LeftStickDown,
                    Source = KeyCodeButton( KeyCode.S )  
                },
				new InControl.InputControlMapping {
                    Handle = "Move Y Down Alt",
                    Target = InControl.InputControlType.LeftStickDown,
					Source = KeyCodeButton( KeyCode.DownArrow )
                }
			};
		}
    }
}

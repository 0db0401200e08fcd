// Does the engine's part for GooglePlayGamesPlatformSample: calls its Start once, then its OnGUI once a
// frame, one frame for each line of standard input, pressing the button whose label the line holds.
using System;
using System.Reflection;
using UnityEngine;

BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
GooglePlayGamesPlatformSample sample = new GooglePlayGamesPlatformSample();
typeof(GooglePlayGamesPlatformSample).GetMethod("Start", flags).Invoke(sample, null);

MethodInfo onGUI = typeof(GooglePlayGamesPlatformSample).GetMethod("OnGUI", flags);
string line;
while((line = Console.ReadLine()) != null) {
    // An empty line presses nothing in that frame.
    GUI.pressedButton = line;
    onGUI.Invoke(sample, null);
}

// Stands in for the Unity Test Tools classes that src/UnityTest (partial copies of that package)
// names: TestComponent, TestResult and AssertionComponent. Nothing in the game runs integration
// tests, so the types carry no members.
using UnityEngine;

namespace UnityTest
{
    public class TestComponent : MonoBehaviour
    {
    }

    public class TestResult
    {
    }

    public class AssertionComponent : MonoBehaviour
    {
    }
}

/*
 * Declares the settings for an assertion component and the contract that every integration-test
 * component or group meets.
 */
namespace UnityTest
{
	public interface IAssertionComponentConfigurator
	{
		/// <summary>
		/// Check timing is write-only: start, repeat frequency and repeat flag, each in a
		/// frame-based and a time-based form.
		/// </summary>
		int UpdateCheckStartOnFrame { set; }
		int UpdateCheckRepeatFrequency { set; }
		bool UpdateCheckRepeat { set; }
		float TimeCheckStartAfter { set; }
		float TimeCheckRepeatFrequency { set; }
		bool TimeCheckRepeat { set; }

		AssertionComponent Component { get; }
	}

	/// <summary>
	/// Components compare to one another, so lists of them can be sorted.
	/// </summary>
	public interface ITestComponent : System.IComparable<ITestComponent>
	{
		void EnableTest(bool enable);
		bool IsTestGroup();
		UnityEngine.GameObject gameObject { get; }
		string Name { get; }
		ITestComponent GetTestGroup();

		bool IsExceptionExpected(string exceptionType);
		bool ShouldSucceedOnException();
		double GetTimeout();
		bool IsIgnored();
		bool ShouldSucceedOnAssertions();
		bool IsExludedOnThisPlatform();
	}
}

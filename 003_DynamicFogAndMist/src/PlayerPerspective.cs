/// <summary>
/// Two player viewpoints, where FIRST_PERSON is zero and THIRD_PERSON is one.
/// </summary>
public enum PlayerPerspective
{
	FIRST_PERSON,
	THIRD_PERSON
}

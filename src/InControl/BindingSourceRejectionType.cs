/*
 * Three rejection kinds: None, or a duplicate binding on an action or on an action set.
 */
namespace InControl
{
	public enum BindingSourceRejectionType
	{
		None,
		DuplicateBindingOnAction,
		DuplicateBindingOnActionSet
	}
}

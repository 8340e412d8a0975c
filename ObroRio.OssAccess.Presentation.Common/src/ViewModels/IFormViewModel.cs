/*
 * Contract a form view binds to: title, submit label, the bound data object, a disabled flag,
 * allowed import extensions, and submit/reset callbacks.
 */
namespace ObroRio.OssAccess.Presentation.Common.ViewModels;

public interface IFormViewModel<out TDataModel>
  where TDataModel: class, new()
{
  string FormTitle { get; }
  string SubmitText { get; }
  TDataModel Data { get; }
  bool Disabled { get; }

  string[] ImportFileExtensions { get; }

  void OnValidSubmit();
  void OnInvalidSubmit();
  void OnReset();
}

/*
 * Flag values are powers of two, so options combine bitwise.
 */
using System;

namespace Welletec.Polynom.Wrapper.Tickets
{
  [Flags]
  public enum BusinessProcessItemDefinitionOptions : uint
  {
    None = 0,
    SetDateOfStartOnExecute = 1,
    SetDateOfCompletionOnExecute = 2,
    IsUserCommentNeeded = 4
  }
}

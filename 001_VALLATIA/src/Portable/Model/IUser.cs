/*
 * A user's profile data, comparable with other users through IEquatable; nullable bools can leave
 * a yes/no answer unset, and tools sit in two lists, Branolio and other manufacturers'.
 */
using System;
using System.Collections.Generic;

namespace VALLATIA.Portable.Model
{
  public interface IUser : IEquatable<IUser>
  {
    string Company { get; }

    string ConfirmPassword { get; }

    string Email { get; }

    string Fax { get; }

    string FirstName { get; }

    bool? HasBranolioTools { get; }

    bool? HasOtherManufacturersTools { get; }

    bool? HasPassword { get; }

    /// <summary>
    /// A HashSet, so each interest category appears at most once.
    /// </summary>
    HashSet<string> InterestCategories { get; }

    List<BranolioTool> BranolioTools { get; }

    string Lang { get; }

    string LastName { get; }

    bool? Newsletter { get; }

    string OldPassword { get; }

    List<NonBranolioTool> OtherManufacturersTools { get; }

    string Password { get; }

    string Phone { get; }

    bool? Privacy { get; }

    String RegisteredFrom { get; }

    DateTime? RegisteredAt { get; }


    String State { get; }

    string WhoAmI { get; }
  }
}

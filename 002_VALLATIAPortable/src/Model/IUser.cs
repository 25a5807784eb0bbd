/*
 * Read-only view of a user's registration profile, comparable with other users through
 * IEquatable<IUser>. Optional yes/no answers are nullable bools, so null stays distinct from
 * false; tool lists and interest categories are mutable collections reached through getters.
 */
using System;
using System.Collections.Generic;
using VALLATIA.Portable.Model.Tool;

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
        /// Being a HashSet, repeated category strings are kept once.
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
        string RegisteredFrom { get; }
        DateTime? RegisteredAt { get; }
        string State { get; }
        string WhoAmI { get; }
    }
}

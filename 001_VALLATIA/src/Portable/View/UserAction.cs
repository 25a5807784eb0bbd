/*
 * Describes a requested user action as a tag, plus the transponders involved when the tag is
 * InsertTransponders. It also wraps that action in event args with an optional custom string. Each
 * tag has a predefined instance except InsertTransponders, which is built by a factory so it can
 * carry its array.
 */
using System;
using VALLATIA.Portable.Model.Keys;

namespace VALLATIA.Portable.View
{
    public struct UserAction {
        public static readonly UserAction ClickToRetry = new UserAction(Tag.ClickToRetry);
        public static readonly UserAction ConnectCloningTool = new UserAction(Tag.ConnectCloningTool);
        public static readonly UserAction DoNotRemove = new UserAction(Tag.DoNotRemove);
        public static readonly UserAction DuplicationCompleted = new UserAction(Tag.DuplicationCompleted);
        public static readonly UserAction EnablingCompleted = new UserAction(Tag.EnablingCompleted);
        public static readonly UserAction InsertInitial = new UserAction(Tag.InsertInitial);
        public static readonly UserAction InsertOriginal = new UserAction(Tag.InsertOriginal);
        public static readonly UserAction KeyMismatch = new UserAction(Tag.KeyMismatch);
        public static readonly UserAction None = new UserAction(Tag.None);
        public static readonly UserAction NotDuplicable = new UserAction(Tag.NotDuplicable);
        public static readonly UserAction Park = new UserAction(Tag.Park);
        public static readonly UserAction RemoveAndResniff = new UserAction(Tag.RemoveAndResniff);
        public static readonly UserAction UpdateTool = new UserAction(Tag.UpdateTool);

        /// <summary>
        /// The tag values start at None = 0, so default(UserAction) has tag None and null
        /// transponders, the same content as UserAction.None.
        /// </summary>
        public enum Tag {
            None,
            DuplicationCompleted,
            InsertInitial,
            InsertOriginal,
            InsertTransponders,
            Park,
            ConnectCloningTool,
            EnablingCompleted,
            KeyMismatch,
            DoNotRemove,
            RemoveAndResniff,
            ClickToRetry,
            UpdateTool,
            NotDuplicable
        }

        /// <summary>
        /// Because of params, calling with no arguments gives an empty array, while passing an
        /// explicit null array stores null.
        /// </summary>
        public static UserAction InsertTransponders(params Transponder[] transponders)
        {
            return new UserAction(Tag.InsertTransponders, transponders);
        }

        /// <summary>
        /// The private constructor limits instances to the predefined fields, the factory and the
        /// default value.
        /// </summary>
        UserAction(Tag tag, Transponder[] transponders = null)
        {
            this.Transponders = transponders;
            this.Action = tag;
        }

        public Tag Action {get;}
        /// <summary>
        /// This is null for every predefined instance. Only the factory sets it.
        /// </summary>
        public Transponder[] Transponders { get; }
    }

	/// <summary>
	/// Pairs a UserAction with optional free text. Custom stays null when the caller omits it.
	/// </summary>
	sealed public class UserActionEventArgs : EventArgs {
		public UserActionEventArgs(UserAction request, string custom = null) {
            Request = request;
			Custom = custom;
		}

        public UserAction Request { get; }

		public string Custom { get; }
	}
}

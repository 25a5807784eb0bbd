/*
 * Describes the fields of a user profile form as a closed set of immutable objects. Each field
 * pairs display settings (name, section, visibility, mandatory mode, asterisk position, colon)
 * with whatever User data it needs. Callers get fields only through the static factories or the
 * two FixedField singletons, because the private constructor lets only the nested classes derive.
 * To act on a field, a caller passes one function per kind to Case. Case wraps them in a Visitor,
 * and the field's override calls the function for its own kind with its own data, so the caller
 * never type-tests. Typed kinds carry a Property built from the field name plus a UserMetadata
 * getter and setter; labels keep only a getter.
 */
namespace VALLATIA.Cloning.Model.Profile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALLATIA.Cloning.Model.Profile.Settings;
    using VALLATIA.Portable.Model;
    using VALLATIA.Portable;
    using VALLATIA.Utilities;

    /// <summary>
    /// Base of every profile field. Its constructor is private, so the kinds are fixed to the
    /// nested classes below. A new kind needs both a nested subclass and a new Visitor member.
    /// </summary>
    public abstract class MyProfileField
    {
        /// <summary>
        /// Shared logo slot; it is the same object as FixedField.LogoField, so a reference
        /// comparison against either matches.
        /// </summary>
        public static readonly MyProfileField Logo = FixedField.LogoField;

        /// <summary>
        /// Shared slot for the mandatory-fields marker; it is the same object as
        /// FixedField.MandatoryField.
        /// </summary>
        public static readonly MyProfileField MandatoryFields = FixedField.MandatoryField;

        private MyProfileField(string name, ProfileSection section, ProfileMode visibility,
            ProfileMode? mandatory, AsteriskPosition asteriskPosition = AsteriskPosition.After, bool colon = true)
        {
            this.Name = name;
            this.Section = section;
            // With no explicit mandatory value, a field is mandatory in exactly the modes where it
            // is visible. For example, the factory defaults (visibility All, mandatory null) give
            // Mandatory All; FixedField passes None explicitly so it is never mandatory.
            this.Mandatory = mandatory ?? visibility;
            this.Visibility = visibility;
            this.AsteriskPosition = asteriskPosition;
            this.Colon = colon;
        }

        public AsteriskPosition AsteriskPosition { get; }

        public bool Colon { get; }

        public ProfileMode Mandatory { get; }

        /// <summary>
        /// For typed fields this also becomes the name of the Property built in
        /// TypedMyProfileField. Headers store their left text here, and fixed fields store an empty
        /// string.
        /// </summary>
        public string Name { get; }

        public ProfileSection Section { get; }

        public ProfileMode Visibility { get; }

        /// <summary>
        /// Builds a field whose visitor receives a "has tool" test over hasField and an operation
        /// that appends NonBranolioTool.Default to the list stored under field. The overload is
        /// chosen by the type of field.
        /// </summary>
        public static MyProfileField AddTool(string name, ProfileSection section,
            UserMetadata.NullableBooleanField hasField, UserMetadata.ListOfNonBranolioToolField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new AddToolField<NonBranolioTool>(name, section, UserMetadata.Getter(hasField),
                UserMetadata.Getter(field), UserMetadata.Setter(field), visibility, mandatory, () => NonBranolioTool.Default);
        }

        /// <summary>
        /// Branolio counterpart of the overload above: the same has/append pair, but the appended
        /// item comes from BranolioTool.Default.
        /// </summary>
        public static MyProfileField AddTool(string name, ProfileSection section,
            UserMetadata.NullableBooleanField hasField, UserMetadata.ListOfBranolioToolField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new AddToolField<BranolioTool>(name, section, UserMetadata.Getter(hasField),
                UserMetadata.Getter(field), UserMetadata.Setter(field), visibility, mandatory, () => BranolioTool.Default);
        }

        /// <summary>
        /// asteriskPosition and colon go to the base properties through
        /// NullableBooleanMyProfileField, while small reaches only the visitor's boolean function.
        /// </summary>
        public static MyProfileField Boolean(string name, ProfileSection section, UserMetadata.NullableBooleanField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null,
            AsteriskPosition asteriskPosition = AsteriskPosition.After, bool colon = true, bool small = false)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new BooleanField(name, section, field, visibility, mandatory, asteriskPosition, colon, small);
        }

        /// <summary>
        /// items are the choices offered and are handed to the visitor unchanged. The user's
        /// selected strings are read and written through the set Property.
        /// </summary>
        public static MyProfileField Checkboxes(string name, ProfileSection section,
            UserMetadata.HashSetOfStringField field, IEnumerable<KeyValuePair<string, string>> items,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new CheckboxesField(name, section, field, items, visibility, mandatory);
        }

        /// <summary>
        /// items must be non-null. Because it is an IOrderedEnumerable, the visitor receives the
        /// ordering the caller set up.
        /// </summary>
        public static MyProfileField Combo(string name, ProfileSection section,
            UserMetadata.StringField field, IOrderedEnumerable<KeyValuePair<string, string>> items,
            ProfileMode visibility = ProfileMode.All,
            ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (items == null) throw new ArgumentNullException(nameof(items));

            return new ComboField(name, section, field, items, visibility, mandatory);
        }

        /// <summary>
        /// left becomes the field's Name, and right is the only data the visitor receives; both
        /// must be non-null.
        /// </summary>
        public static MyProfileField Header(string left, ProfileSection section, string right, ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (left == null) throw new ArgumentNullException(nameof(left));
            if (right == null) throw new ArgumentNullException(nameof(right));

            return new HeaderField(left, section, right, visibility, mandatory);
        }

        /// <summary>
        /// Unlike AddTool, this exposes a read/write Property over the whole Branolio tool list
        /// rather than an append operation.
        /// </summary>
        public static MyProfileField BranolioDuplicators(string name, ProfileSection section,
            UserMetadata.ListOfBranolioToolField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new ListOfBranolioToolMyProfileField(name, section, field, visibility, mandatory);
        }

        /// <summary>
        /// Only the getter of field is kept, so the visitor can show the value but has nothing to
        /// write it back with.
        /// </summary>
        public static MyProfileField Label(string name, ProfileSection section,
            UserMetadata.StringField field, ProfileMode visibility = ProfileMode.All,
            ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new LabelField(name, section, field, visibility, mandatory);
        }

        /// <summary>
        /// value is fixed text, not user data; the visitor receives it and nothing from the User.
        /// </summary>
        public static MyProfileField Markdown(string name, ProfileSection section, string value,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (value == null) throw new ArgumentNullException(nameof(value));

            return new MarkdownField(name, section, value, visibility, mandatory);
        }

        /// <summary>
        /// Non-Branolio counterpart of BranolioDuplicators, giving the visitor a Property over the
        /// whole list.
        /// </summary>
        public static MyProfileField NonBranolioDuplicators(string name, ProfileSection section,
            UserMetadata.ListOfNonBranolioToolField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new ListOfNonBranolioToolMyProfileField(name, section, field, visibility, mandatory);
        }

        /// <summary>
        /// Holds the same kind of data as Text; only the visitor function chosen differs, so the
        /// caller's password function decides how the value is shown.
        /// </summary>
        public static MyProfileField Password(string name, ProfileSection section,
            UserMetadata.StringField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new PasswordField(name, section, field, visibility, mandatory);
        }

        public static MyProfileField Text(string name, ProfileSection section,
            UserMetadata.StringField field,
            ProfileMode visibility = ProfileMode.All, ProfileMode? mandatory = null)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            return new TextField(name, section, field, visibility, mandatory);
        }

        /// <summary>
        /// All twelve functions must be non-null, or the Visitor constructor throws, even though
        /// exactly one is called and its result returned. For example, a field made by Combo calls
        /// combo with its Property and items and ignores the other eleven.
        /// </summary>
        public T Case<T>(Func<Property<User, string>, T> text, Func<Property<User, string>, T> password,
            Func<Getter<User, string>, T> label, Func<Property<User, string>, IOrderedEnumerable<KeyValuePair<string, string>>, T> combo,
            Func<Property<User, HashSet<string>>, IEnumerable<KeyValuePair<string, string>>, T> checkboxes,
            Func<string, T> markdown, Func<Property<User, bool?>, bool, T> boolean,
            Func<Property<User, List<BranolioTool>>, T> branolioTools, Func<Property<User, List<NonBranolioTool>>, T> nonBranolioTools,
            Func<FixedField.FixedKind, T> @fixed, Func<Func<User, bool>, Func<User, User>, T> addTool, Func<string, T> header)
        {
            var visitor = new Visitor<T>(text, password, label, combo, checkboxes, markdown, boolean, branolioTools,
                nonBranolioTools, @fixed, addTool, header);
            return this.Case(visitor);
        }

        /// <summary>
        /// Each nested subclass overrides this to call its own Visitor member. Being protected, it
        /// is reachable from outside only through the public Case above.
        /// </summary>
        protected abstract T Case<T>(Visitor<T> visitor);

        /// <summary>
        /// Placeholder slots that carry no user data. Only two instances exist, because the
        /// constructor is private and both are created in the static fields below.
        /// </summary>
        public sealed class FixedField : MyProfileField
        {
            public static readonly FixedField LogoField = new FixedField(FixedKind.Logo);

            public static readonly FixedField MandatoryField = new FixedField(FixedKind.Mandatory);

            public enum FixedKind { Logo, Mandatory }

            private readonly FixedKind kind;

            /// <summary>
            /// Empty name, visible in all modes but never mandatory. The section comes from
            /// GetSection, which is static because it runs before the instance exists.
            /// </summary>
            private FixedField(FixedKind kind) : base(string.Empty, GetSection(kind), ProfileMode.All, ProfileMode.None)
            {
                this.kind = kind;
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                if (visitor == null) throw new ArgumentNullException(nameof(visitor));
                return visitor.Fixed(this.kind);
            }

            /// <summary>
            /// Logo belongs to every section, and the mandatory marker only to MyData. Any other
            /// FixedKind value, such as one cast from an integer, throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            private static ProfileSection GetSection(FixedKind fixedKind)
            {
                switch (fixedKind)
                {
                    case FixedKind.Logo: return ProfileSection.All;
                    case FixedKind.Mandatory: return ProfileSection.MyData;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(fixedKind), fixedKind, null);
                }
            }
        }

        /// <summary>
        /// Bundles one function per field kind so each subclass can call its own by member name.
        /// Construction stops at the first null argument, in parameter order.
        /// </summary>
        protected sealed class Visitor<T>
        {
            public Visitor(Func<Property<User, string>, T> text, Func<Property<User, string>, T> password, Func<Getter<User, string>, T> label,
                Func<Property<User, string>, IOrderedEnumerable<KeyValuePair<string, string>>, T> combo,
                Func<Property<User, HashSet<string>>, IEnumerable<KeyValuePair<string, string>>, T> checkboxes,
                Func<string, T> markdown, Func<Property<User, bool?>, bool, T> boolean,
                Func<Property<User, List<BranolioTool>>, T> branolioTools, Func<Property<User, List<NonBranolioTool>>, T> nonBranolioTools,
                Func<FixedField.FixedKind, T> @fixed, 
                Func<Func<User, bool>, Func<User, User>, T> addTool, Func<string, T> header)
            {
                this.Text = text ?? throw new ArgumentNullException(nameof(text));
                this.Password = password ?? throw new ArgumentNullException(nameof(password));
                this.Label = label ?? throw new ArgumentNullException(nameof(label));
                this.Combo = combo ?? throw new ArgumentNullException(nameof(combo));
                this.Checkboxes = checkboxes ?? throw new ArgumentNullException(nameof(checkboxes));
                this.Markdown = markdown ?? throw new ArgumentNullException(nameof(markdown));
                this.Boolean = boolean ?? throw new ArgumentNullException(nameof(boolean));
                this.BranolioTools = branolioTools ?? throw new ArgumentNullException(nameof(branolioTools));
                this.NonBranolioTools = nonBranolioTools ?? throw new ArgumentNullException(nameof(nonBranolioTools));
                this.Fixed = @fixed ?? throw new ArgumentNullException(nameof(@fixed));
                this.AddTool = addTool ?? throw new ArgumentNullException(nameof(addTool));
                this.Header = header ?? throw new ArgumentNullException(nameof(header));
            }

            public Func<Func<User, bool>, Func<User, User>, T> AddTool { get; }
            public Func<Property<User, bool?>, bool, T> Boolean { get; }
            public Func<Property<User, HashSet<string>>, IEnumerable<KeyValuePair<string, string>>, T> Checkboxes { get; }
            public Func<Property<User, string>, IOrderedEnumerable<KeyValuePair<string, string>>, T> Combo { get; }
            public Func<FixedField.FixedKind, T> Fixed { get; }
            public Func<Property<User, List<BranolioTool>>, T> BranolioTools { get; }
            public Func<Getter<User, string>, T> Label { get; }
            public Func<string, T> Markdown { get; }
            public Func<Property<User, List<NonBranolioTool>>, T> NonBranolioTools { get; }
            public Func<Property<User, string>, T> Password { get; }
            public Func<Property<User, string>, T> Text { get; }
            public Func<string, T> Header { get; }
        }

        /// <summary>
        /// Gives the visitor no Property; instead it passes a predicate and an append operation,
        /// both built on the inherited Property. TP is the tool type, and build supplies each new
        /// element.
        /// </summary>
        public sealed class AddToolField<TP> : TypedMyProfileField<List<TP>>
            where TP : new()
        {
            private readonly Func<TP> build;
            private readonly Getter<User, bool?> has;

            public AddToolField(string name, ProfileSection section, Getter<User, bool?> has, Getter<User, List<TP>> getter, Setter<User, List<TP>> setter, ProfileMode visibility, ProfileMode? mandatory, Func<TP> build)
                : base(name, section, visibility, mandatory, getter, setter)
            {
                this.has = has;
                // build is required because every append calls it once.
                this.build = build ?? throw new ArgumentNullException(nameof(build));
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                // The first function reads the has flag and treats null (not set) as false. The
                // second appends one built item and returns whatever User user.Set produces.
                return visitor.AddTool(
                    user => this.has(user) ?? false,
                    user =>
                    {
                        // Concat with ToList creates a new list, so the list read from the user is
                        // not changed in place. For example, a user with two tools gets a new
                        // three-element list whose last item is build(). A null current value
                        // would make Concat throw ArgumentNullException.
                        var value = user.Get(this.Property).Concat(new[] {this.build()}).ToList();

                        return user.Set(this.Property, value);
                    });
            }
        }

        /// <summary>
        /// Stored as bool?, so the value can be unset as well as true or false.
        /// </summary>
        private sealed class BooleanField : NullableBooleanMyProfileField
        {
            private readonly bool small;

            public BooleanField(string name, ProfileSection section, UserMetadata.NullableBooleanField field,
                ProfileMode visibility, ProfileMode? mandatory,
                AsteriskPosition asteriskPosition, bool colon, bool small)
                : base(name, section, field, visibility, mandatory, asteriskPosition, colon)
            {
                this.small = small;
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                // small is the only data passed beyond the Property.
                return visitor.Boolean(this.Property, this.small);
            }
        }

        /// <summary>
        /// Layout-only field that holds no User data; its left text is the Name.
        /// </summary>
        private sealed class HeaderField : MyProfileField
        {
            private readonly string right;

            public HeaderField(string left, ProfileSection section, string right, ProfileMode visibility, ProfileMode? mandatory)
                : base(left, section, visibility, mandatory)
            {
                // Enforced here as well as in the Header factory, so the visitor never receives a
                // null right text.
                this.right = right ?? throw new ArgumentNullException(nameof(right));
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Header(this.right);
            }
        }

        /// <summary>
        /// value holds the offered choices, not the user's selection; the selection is reached
        /// through the inherited Property.
        /// </summary>
        private sealed class CheckboxesField : HashSetOfStringMyProfileField
        {
            private readonly IEnumerable<KeyValuePair<string, string>> value;

            public CheckboxesField(string name, ProfileSection section, UserMetadata.HashSetOfStringField field, IEnumerable<KeyValuePair<string, string>> value, ProfileMode visibility,
                ProfileMode? mandatory)
                : base(name, section, field, visibility, mandatory)
            {
                this.value = value;
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Checkboxes(this.Property, this.value);
            }
        }

        /// <summary>
        /// Single choice from items, stored on the user as a string.
        /// </summary>
        private sealed class ComboField : StringMyProfileField
        {
            private readonly IOrderedEnumerable<KeyValuePair<string, string>> items;

            public ComboField(string name, ProfileSection section, UserMetadata.StringField field, IOrderedEnumerable<KeyValuePair<string, string>> items, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, field, visibility, mandatory)
            {
                // Checked again here, so a ComboField always has items to hand to the visitor.
                this.items = items ?? throw new ArgumentNullException(nameof(items));
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Combo(this.Property, this.items);
            }
        }

        /// <summary>
        /// Turns a UserMetadata set field into the getter/setter pair the typed base needs;
        /// CheckboxesField uses it.
        /// </summary>
        private abstract class HashSetOfStringMyProfileField : TypedMyProfileField<HashSet<string>>
        {
            protected HashSetOfStringMyProfileField(string name, ProfileSection section, UserMetadata.HashSetOfStringField field, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field))
            {
            }
        }

        /// <summary>
        /// Derives from MyProfileField directly rather than TypedMyProfileField, because it has a
        /// getter but no setter.
        /// </summary>
        private sealed class LabelField : MyProfileField
        {
            private readonly Getter<User, string> getter;

            public LabelField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, visibility, mandatory)
            {
                // Resolved once at construction, so every Case call passes the same getter.
                this.getter = UserMetadata.Getter(field);
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Label(this.getter);
            }
        }

        /// <summary>
        /// Exposes the whole Branolio tool list as a read/write Property, not only an append.
        /// </summary>
        private sealed class ListOfBranolioToolMyProfileField : TypedMyProfileField<List<BranolioTool>>
        {
            public ListOfBranolioToolMyProfileField(string name, ProfileSection section, UserMetadata.ListOfBranolioToolField field,
                ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field))
            {
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.BranolioTools(this.Property);
            }
        }

        /// <summary>
        /// Non-Branolio counterpart of the class above, built from a ListOfNonBranolioToolField.
        /// </summary>
        private sealed class ListOfNonBranolioToolMyProfileField : TypedMyProfileField<List<NonBranolioTool>>
        {
            public ListOfNonBranolioToolMyProfileField(string name, ProfileSection section, UserMetadata.ListOfNonBranolioToolField field,
                ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field))
            {
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.NonBranolioTools(this.Property);
            }
        }

        /// <summary>
        /// Carries fixed text chosen when the field is built; it reads nothing from the User.
        /// </summary>
        private sealed class MarkdownField : MyProfileField
        {
            private readonly string value;

            public MarkdownField(string name, ProfileSection section, string value, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, visibility, mandatory)
            {
                this.value = value;
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Markdown(this.value);
            }
        }

        /// <summary>
        /// Of the typed bases, only this one forwards asteriskPosition and colon. The string, set
        /// and list bases leave the defaults After and true.
        /// </summary>
        private abstract class NullableBooleanMyProfileField : TypedMyProfileField<bool?>
        {
            protected NullableBooleanMyProfileField(string name, ProfileSection section, UserMetadata.NullableBooleanField field, ProfileMode visibility, ProfileMode? mandatory, AsteriskPosition asteriskPosition,
                bool colon = true)
                : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field), asteriskPosition, colon)
            {
            }
        }

        /// <summary>
        /// Shares StringMyProfileField's storage with TextField and ComboField; only the visitor
        /// member it calls differs.
        /// </summary>
        private sealed class PasswordField : StringMyProfileField
        {
            public PasswordField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, field, visibility, mandatory)
            {
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Password(this.Property);
            }
        }

        /// <summary>
        /// Turns a UserMetadata string field into a getter/setter pair. TextField, PasswordField
        /// and ComboField share it.
        /// </summary>
        private abstract class StringMyProfileField : TypedMyProfileField<string>
        {
            protected StringMyProfileField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field))
            {
            }
        }

        /// <summary>
        /// Plain editable string; the visitor receives its read/write Property.
        /// </summary>
        private sealed class TextField : StringMyProfileField
        {
            public TextField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory)
                : base(name, section, field, visibility, mandatory)
            {
            }

            protected override T Case<T>(Visitor<T> visitor)
            {
                return visitor.Text(this.Property);
            }
        }

        /// <summary>
        /// Base for fields that hold a value of type T on the User. It is public so AddToolField
        /// can derive from it, but the Property itself stays protected.
        /// </summary>
        public abstract class TypedMyProfileField<T> : MyProfileField
        {
            protected TypedMyProfileField(string name, ProfileSection section, ProfileMode visibility, ProfileMode? mandatory, Getter<User, T> getter,
                Setter<User, T> setter, AsteriskPosition asteriskPosition = AsteriskPosition.After, bool colon = true)
                : base(name, section, visibility, mandatory, asteriskPosition, colon)
            {
                // The field's Name is also passed as the property's name, so both carry the same
                // text.
                this.Property = new Property<User, T>(name, getter, setter);
            }

            /// <summary>
            /// Set once in the constructor and never replaced. Subclasses hand it to the visitor
            /// or, in AddToolField, use it inside their closures.
            /// </summary>
            protected Property<User, T> Property { get; }
        }
    }
}

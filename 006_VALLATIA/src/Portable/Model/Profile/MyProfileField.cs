/*
 * Profile form fields are described as immutable objects in a closed hierarchy: only types nested
 * here can call the private base constructor. The static factories reject null names, turn a
 * UserMetadata field descriptor into a getter and setter through UserMetadata.Getter and
 * UserMetadata.Setter, and build the matching nested subclass. Every field carries a name, a
 * section, a visibility mode and a mandatory mode. When no mandatory mode is given, it takes the
 * visibility mode. Typed subclasses wrap their getter and setter in one Property named after the
 * field. The two fixed fields are shared singletons exposed both on FixedField and on the base
 * class.
 */
using VALLATIA.Portable.Model.UI.Profile;
using System;
using System.Collections.Generic;

namespace VALLATIA.Portable.Model.Profile
{
	/// <summary>
	/// The base constructor is private, so only the nested types below can derive from this class;
	/// a consumer can therefore switch over the subclasses listed here.
	/// </summary>
	public abstract class MyProfileField
	{
		/// <summary>
		/// A field with no user data behind it, identified only by its Kind; its name is the empty
		/// string and its section follows from the kind.
		/// </summary>
		public sealed class FixedField : MyProfileField
		{
			public enum FixedKind
			{
				Logo,
				Mandatory,
			}
			public FixedKind Kind { get; }
			/// <summary>
			/// Private, so LogoField and MandatoryField are the only instances. Mandatory is passed
			/// as None rather than null, so the base constructor keeps None instead of copying the
			/// visibility All.
			/// </summary>
			private FixedField(FixedKind kind)
				: base("", GetSection(kind), visibility: ProfileMode.All, mandatory: ProfileMode.None)
			{
				Kind = kind;
			}
			/// <summary>
			/// Logo maps to the Image section and Mandatory to Main; an integer cast to FixedKind
			/// outside those two members throws ArgumentOutOfRangeException.
			/// </summary>
			private static ProfileSection GetSection(FixedKind fixedKind)
				=> fixedKind switch
				{
					FixedKind.Logo => ProfileSection.Image,
					FixedKind.Mandatory => ProfileSection.Main,
					_ => throw new ArgumentOutOfRangeException(nameof(fixedKind), fixedKind, "Unexpected"),
				};
			/// <summary>
			/// Both singletons are built when FixedField is first initialized, and each one calls
			/// GetSection through the private constructor.
			/// </summary>
			public static readonly FixedField LogoField = new(FixedKind.Logo),
				MandatoryField = new(FixedKind.Mandatory);
		}

		/// <summary>
		/// These are the same instances as FixedField.LogoField and FixedField.MandatoryField,
		/// typed as the base class so they can sit in a list beside the other fields; reference
		/// comparison against either name matches.
		/// </summary>
		public static readonly MyProfileField
			Logo = FixedField.LogoField,
			MandatoryFields = FixedField.MandatoryField;

		/// <summary>
		/// The two AddTool overloads differ only in the list descriptor type, so the compiler picks
		/// one from the type of the field argument. Only a getter is made from hasField, so Has is
		/// read-only. Here, and in every factory below, mode becomes visibility and profileMode
		/// becomes mandatory.
		/// </summary>
		public static MyProfileField AddTool(string name, ProfileSection section, UserMetadata.NullableBooleanField hasField, UserMetadata.ListOfNonBranolioToolField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new AddNonBranolioToolField(name ?? throw new ArgumentNullException(nameof(name)), section, UserMetadata.Getter(hasField), UserMetadata.Getter(field), UserMetadata.Setter(field), mode, profileMode);
		public static MyProfileField AddTool(string name, ProfileSection section, UserMetadata.NullableBooleanField hasField, UserMetadata.ListOfBranolioToolField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new AddBranolioToolField(name ?? throw new ArgumentNullException(nameof(name)), section, UserMetadata.Getter(hasField), UserMetadata.Getter(field), UserMetadata.Setter(field), mode, profileMode);
		/// <summary>
		/// This is the only factory that passes on asteriskPosition and colon; the other factories
		/// leave those at Left and true. The small and kindFilterable flags are stored on the
		/// BooleanField as given.
		/// </summary>
		public static MyProfileField Boolean(string name, ProfileSection section, UserMetadata.NullableBooleanField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default, AsteriskPosition asteriskPosition = AsteriskPosition.Left, bool colon = true, bool small = false, bool kindFilterable = true)
			=> new BooleanField(name ?? throw new ArgumentNullException(nameof(name)), section, field, mode, profileMode, asteriskPosition, colon, small, kindFilterable);
		public static MyProfileField Checkboxes(string name, ProfileSection section, UserMetadata.HashSetOfStringField field, IReadOnlyList<(string Value, string Description)> items, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new CheckboxesField(name ?? throw new ArgumentNullException(nameof(name)), section, field, items, mode, profileMode);
		/// <summary>
		/// A null items list throws ArgumentNullException before the field is built.
		/// </summary>
		public static MyProfileField Combo(string name, ProfileSection section, UserMetadata.StringField field, IReadOnlyList<(string Value, string Description)> items, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new ComboField(name ?? throw new ArgumentNullException(nameof(name)), section, field, items ?? throw new ArgumentNullException(nameof(items)), mode, profileMode);
		/// <summary>
		/// The left text becomes the field's Name, and a null for either side throws.
		/// </summary>
		public static MyProfileField Header(string left, ProfileSection section, string right, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new HeaderField(left ?? throw new ArgumentNullException(nameof(left)), section, right ?? throw new ArgumentNullException(nameof(right)), mode, profileMode);
		public static MyProfileField BranolioDuplicators(string name, ProfileSection section, UserMetadata.ListOfBranolioToolField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new ListOfBranolioToolMyProfileField(name ?? throw new ArgumentNullException(nameof(name)), section, field, mode, profileMode);
		/// <summary>
		/// The field keeps only a getter, so a label shows the stored string and cannot write it
		/// back.
		/// </summary>
		public static MyProfileField Label(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new LabelField(name ?? throw new ArgumentNullException(nameof(name)), section, field, mode, profileMode);
		/// <summary>
		/// The markdown text is fixed when the field is built and is not read from the user.
		/// </summary>
		public static MyProfileField Markdown(string name, ProfileSection section, string value, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new MarkdownField(name ?? throw new ArgumentNullException(nameof(name)), section, value ?? throw new ArgumentNullException(nameof(value)), mode, profileMode);
		public static MyProfileField NonBranolioDuplicators(string name, ProfileSection section, UserMetadata.ListOfNonBranolioToolField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new ListOfNonBranolioToolMyProfileField(name ?? throw new ArgumentNullException(nameof(name)), section, field, mode, profileMode);
		public static MyProfileField Password(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new PasswordField(name ?? throw new ArgumentNullException(nameof(name)), section, field, mode, profileMode);
		public static MyProfileField Text(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode mode = ProfileMode.All, ProfileMode? profileMode = default)
			=> new TextField(name ?? throw new ArgumentNullException(nameof(name)), section, field, mode, profileMode);

		/// <summary>
		/// Mandatory falls back to visibility when the caller passes null. For example, visibility
		/// All and mandatory null give Mandatory All, while visibility All and mandatory None give
		/// None.
		/// </summary>
		private MyProfileField(string name, ProfileSection section, ProfileMode visibility, ProfileMode? mandatory, AsteriskPosition asteriskPosition = AsteriskPosition.Left, bool colon = true)
		{
			Name = name;
			Section = section;
			Mandatory = mandatory ?? visibility;
			Visibility = visibility;
			AsteriskPosition = asteriskPosition;
			Colon = colon;
		}

		public AsteriskPosition AsteriskPosition { get; }

		public bool Colon { get; }
		public ProfileMode Mandatory { get; }
		public string Name { get; }
		public ProfileSection Section { get; }

		public ProfileMode Visibility { get; }
		/// <summary>
		/// A nullable answer backed by a UserMetadata.NullableBooleanField. It is the only subclass
		/// that takes the asterisk and colon layout options.
		/// </summary>
		public sealed class BooleanField : TypedMyProfileField<bool?>
		{
			public bool Small { get; }
			public BooleanField(string name, ProfileSection section, UserMetadata.NullableBooleanField field, ProfileMode visibility, ProfileMode? mandatory, AsteriskPosition asteriskPosition, bool colon, bool small, bool kindFilterable = true)
				: base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field), asteriskPosition, colon)
			{
				Small = small;
				KindFilterable = kindFilterable;
			}
			/// <summary>
			/// False for the answers that switch a whole tool list on or off.
			/// </summary>
			public bool KindFilterable { get; }
		}
		public sealed class CheckboxesField : TypedMyProfileField<HashSet<string>>
		{
			/// <summary>
			/// This holds the offered options as value and description pairs; the user's ticked
			/// values are read and written through Property as a HashSet of strings.
			/// </summary>
			public IReadOnlyList<(string Value, string Description)> Value { get; }
			public CheckboxesField(string name, ProfileSection section, UserMetadata.HashSetOfStringField field, IReadOnlyList<(string Value, string Description)> value, ProfileMode visibility, ProfileMode? mandatory)
				: base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field)) => Value = value;
		}
		public sealed class ComboField : TypedMyProfileField<string>
		{
			/// <summary>
			/// These are the offered choices; the chosen string itself goes through Property.
			/// </summary>
			public IReadOnlyList<(string Value, string Description)> Items { get; }
			public ComboField(string name, ProfileSection section, UserMetadata.StringField field, IReadOnlyList<(string Value, string Description)> items, ProfileMode visibility, ProfileMode? mandatory)
				: base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field)) => Items = items ?? throw new ArgumentNullException(nameof(items));
		}
		public sealed class HeaderField : MyProfileField
		{
			/// <summary>
			/// This is the text shown opposite the header's Name.
			/// </summary>
			public string Right { get; }
			public HeaderField(string left, ProfileSection section, string right, ProfileMode visibility, ProfileMode? mandatory)
				: base(left, section, visibility, mandatory) => Right = right ?? throw new ArgumentNullException(nameof(right));
		}
		public sealed class LabelField : MyProfileField
		{
			/// <summary>
			/// The getter reads a nullable string from a User; there is no Property because the
			/// field never writes.
			/// </summary>
			public Getter<User, string?> Getter { get; }
			public LabelField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory) : base(name, section, visibility, mandatory) => Getter = UserMetadata.Getter(field);
		}
		/// <summary>
		/// It reads and writes the whole list of branolio tools for a user; its only members are
		/// inherited from TypedMyProfileField.
		/// </summary>
		public sealed class ListOfBranolioToolMyProfileField : TypedMyProfileField<List<Tool.BranolioTool>>
		{
			public ListOfBranolioToolMyProfileField(string name, ProfileSection section, UserMetadata.ListOfBranolioToolField field, ProfileMode visibility, ProfileMode? mandatory) : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field)) { }
		}
		public sealed class ListOfNonBranolioToolMyProfileField : TypedMyProfileField<List<Tool.NonBranolioTool>>
		{
			public ListOfNonBranolioToolMyProfileField(string name, ProfileSection section, UserMetadata.ListOfNonBranolioToolField field, ProfileMode visibility, ProfileMode? mandatory) : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field)) { }
		}
		public sealed class MarkdownField : MyProfileField
		{
			public string Value { get; }
			public MarkdownField(string name, ProfileSection section, string value, ProfileMode visibility, ProfileMode? mandatory) : base(name, section, visibility, mandatory) => Value = value;
		}
		/// <summary>
		/// It has the same shape as TextField; being a separate type is what lets consumers tell
		/// the two apart.
		/// </summary>
		public sealed class PasswordField : TypedMyProfileField<string?>
		{
			public PasswordField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory) : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field)) { }
		}
		public sealed class TextField : TypedMyProfileField<string?>
		{
			public TextField(string name, ProfileSection section, UserMetadata.StringField field, ProfileMode visibility, ProfileMode? mandatory) : base(name, section, visibility, mandatory, UserMetadata.Getter(field), UserMetadata.Setter(field)) { }
		}

		/// <summary>
		/// The base for every field that both reads and writes a value of type T on a User.
		/// </summary>
		public abstract class TypedMyProfileField<T> : MyProfileField
		{
			/// <summary>
			/// The Property is created once in the constructor with the field's Name as its name,
			/// so two fields with the same name get Properties with the same name.
			/// </summary>
			protected TypedMyProfileField(string name, ProfileSection section, ProfileMode visibility, ProfileMode? mandatory, Getter<User, T> getter, Setter<User, T> setter, AsteriskPosition asteriskPosition = AsteriskPosition.Left, bool colon = true) : base(name, section, visibility, mandatory, asteriskPosition, colon) => Property = new Property<User, T>(name, getter, setter);
			public Property<User, T> Property { get; }
		}

		/// <summary>
		/// Implements IAddToolField so code can treat branolio and non-branolio add fields alike
		/// through Property and Has.
		/// </summary>
		public sealed class AddBranolioToolField : TypedMyProfileField<List<Tool.BranolioTool>>, IAddToolField<Tool.BranolioTool>
		{
			/// <summary>
			/// The getter reads the nullable yes or no answer about having such tools. No setter is
			/// kept, so this field writes only the tool list.
			/// </summary>
			public Getter<User, bool?> Has { get; }
			public AddBranolioToolField(string name, ProfileSection section, Getter<User, bool?> has, Getter<User, List<Tool.BranolioTool>> getter, Setter<User, List<Tool.BranolioTool>> setter, ProfileMode visibility, ProfileMode? mandatory)
				: base(name, section, visibility, mandatory, getter, setter) => Has = has;
		}

		/// <summary>
		/// This mirrors AddBranolioToolField for non-branolio tools, with Has read in the same way.
		/// </summary>
		public sealed class AddNonBranolioToolField : TypedMyProfileField<List<Tool.NonBranolioTool>>, IAddToolField<Tool.NonBranolioTool>
		{
			public Getter<User, bool?> Has { get; }
			public AddNonBranolioToolField(string name, ProfileSection section, Getter<User, bool?> has, Getter<User, List<Tool.NonBranolioTool>> getter, Setter<User, List<Tool.NonBranolioTool>> setter, ProfileMode visibility, ProfileMode? mandatory)
				: base(name, section, visibility, mandatory, getter, setter) => Has = has;
		}
		/// <summary>
		/// Both add-tool fields satisfy this interface through the inherited Property, whose type
		/// is Property&lt;User, List&lt;T&gt;&gt;, so code can handle either list through T alone.
		/// </summary>
		public interface IAddToolField<T>
		{
			Property<User, List<T>> Property { get; }
			Getter<User, bool?> Has { get; }
		}
	}
}

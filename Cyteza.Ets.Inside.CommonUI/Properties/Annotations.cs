/*
 * Defines an assertion-condition enum and three flag enums whose members combine by bitwise OR.
 */
using System;

namespace Cyteza.Ets.Inside.CommonUI.Properties
{
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// 6 equals ModifyExistingContent (2) plus bit 4, which has no name of its own.
        /// </summary>
        UpdatedContent = 6
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// 7 combines Access, Assign and InstantiatedWithFixedConstructorSignature (1 | 2 | 4); 8
        /// is left out.
        /// </summary>
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Same value as Itself.
        /// </summary>
        Default = 1,
        Itself = 1,
        Members = 2,
        WithMembers = 3
    }
}

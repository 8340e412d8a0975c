/*
 * Turns a raw metadata dictionary into typed values for MediaBusinessLogic's lookups. A key absent
 * from the dictionary leaves its property null.
 */
using System;
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    public class MediumBusinessRulesMetaData
    {
        public MediumBusinessRulesMetaData(IDictionary<string, object> metadata)
        {
            // The as cast turns a value that is not a Type into null without an error.
            MediumType = metadata.ContainsKey("MediumType") ? metadata["MediumType"] as Type : null;
            // Unboxing requires a boxed int or null here; a value of any other type makes the cast
            // throw InvalidCastException.
            KeyTypeId = metadata.ContainsKey("KeyTypeId") ? ((int?)metadata["KeyTypeId"]) : null;
        }

        public Type MediumType { get; set; }

        public int? KeyTypeId { get; set; }
    }
}

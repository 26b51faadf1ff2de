using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Operations.Data;
using TORDALOR.DMOManagement.Operations.HostedServices;
using TORDALOR.DMOManagement.Operations.Jobs;
using TORDALOR.DMOManagement.Operations.Services;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml.Serialization;
using UIAutomationClient;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Dwm;
using Windows.Win32.System.Threading;
using Windows.Win32.UI.WindowsAndMessaging;

namespace TORDALOR.DMOManagement.Operations
{
    internal partial class JsonSourceGenerationContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private static JsonPropertyInfo[] OptionsWindowSettingsPropInit(JsonSerializerOptions options)
        {
            JsonPropertyInfo[] properties = new JsonPropertyInfo[9];

            JsonPropertyInfoValues<TimeSpan> info0 = new JsonPropertyInfoValues<TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).OpenAndSetTimeout,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "OpenAndSetTimeout",
                JsonPropertyName = null
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info1 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).WindowIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "WindowIds",
                JsonPropertyName = null
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info2 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).ApplyButtonIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ApplyButtonIds",
                JsonPropertyName = null
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info3 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).CloseButtonIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CloseButtonIds",
                JsonPropertyName = null
            };
            properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info4 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).GeneralPageButtonIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "GeneralPageButtonIds",
                JsonPropertyName = null
            };
            properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info5 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).TextInputPageButtonIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TextInputPageButtonIds",
                JsonPropertyName = null
            };
            properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info6 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).PlainTextModeSelectorIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PlainTextModeSelectorIds",
                JsonPropertyName = null
            };
            properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
            JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>> info7 = new JsonPropertyInfoValues<global::System.Collections.Generic.IEnumerable<string>>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).FormattedTextModeSelectorIds,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "FormattedTextModeSelectorIds",
                JsonPropertyName = null
            };
            properties[7] = JsonMetadataServices.CreatePropertyInfo(options, info7);
            JsonPropertyInfoValues<TimeSpan> info8 = new JsonPropertyInfoValues<TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings),
                Converter = null,
                Getter = static obj => ((global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)obj).CloseTimeout,
                Setter = static (obj, value) => throw new InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "CloseTimeout",
                JsonPropertyName = null
            };
            properties[8] = JsonMetadataServices.CreatePropertyInfo(options, info8);
            return properties;
        }

        private void OptionsWindowSettingsSerializeHandler(Utf8JsonWriter writer, global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WritePropertyName(PropName_OpenAndSetTimeout);
            JsonSerializer.Serialize(writer, value.OpenAndSetTimeout, TimeSpan);
            writer.WritePropertyName(PropName_WindowIds);
            IEnumerableStringSerializeHandler(writer, value.WindowIds);
            writer.WritePropertyName(PropName_ApplyButtonIds);
            IEnumerableStringSerializeHandler(writer, value.ApplyButtonIds);
            writer.WritePropertyName(PropName_CloseButtonIds);
            IEnumerableStringSerializeHandler(writer, value.CloseButtonIds);
            writer.WritePropertyName(PropName_GeneralPageButtonIds);
            IEnumerableStringSerializeHandler(writer, value.GeneralPageButtonIds);
            writer.WritePropertyName(PropName_TextInputPageButtonIds);
            IEnumerableStringSerializeHandler(writer, value.TextInputPageButtonIds);
            writer.WritePropertyName(PropName_PlainTextModeSelectorIds);
            IEnumerableStringSerializeHandler(writer, value.PlainTextModeSelectorIds);
            writer.WritePropertyName(PropName_FormattedTextModeSelectorIds);
            IEnumerableStringSerializeHandler(writer, value.FormattedTextModeSelectorIds);
            writer.WritePropertyName(PropName_CloseTimeout);
            JsonSerializer.Serialize(writer, value.CloseTimeout, TimeSpan);

            writer.WriteEndObject();
        }

        private static JsonParameterInfoValues[] OptionsWindowSettingsCtorParamInit() => new JsonParameterInfoValues[]
        {
            new JsonParameterInfoValues
            {
                Name = "OpenAndSetTimeout",
                ParameterType = typeof(TimeSpan),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = default(global::System.TimeSpan)
            },
            new JsonParameterInfoValues
            {
                Name = "WindowIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "ApplyButtonIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "CloseButtonIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "GeneralPageButtonIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "TextInputPageButtonIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 5,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "PlainTextModeSelectorIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 6,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "FormattedTextModeSelectorIds",
                ParameterType = typeof(IEnumerable<string>),
                Position = 7,
                HasDefaultValue = false,
                DefaultValue = null
            },
            new JsonParameterInfoValues
            {
                Name = "CloseTimeout",
                ParameterType = typeof(TimeSpan),
                Position = 8,
                HasDefaultValue = false,
                DefaultValue = default(global::System.TimeSpan)
            }
        };

        public JsonTypeInfo<RecognitionAutomationSettings> RecognitionAutomationSettings => _RecognitionAutomationSettings ?? (_RecognitionAutomationSettings = (JsonTypeInfo<RecognitionAutomationSettings>)Options.GetTypeInfo(typeof(RecognitionAutomationSettings)));
        private JsonTypeInfo<RecognitionAutomationSettings> Create_RecognitionAutomationSettings(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<RecognitionAutomationSettings>(options, out JsonTypeInfo<RecognitionAutomationSettings> jsonTypeInfo))
            {
                JsonObjectInfoValues<RecognitionAutomationSettings> objectInfo = new JsonObjectInfoValues<RecognitionAutomationSettings>
                {
                    ObjectCreator = null,
                    ObjectWithParameterizedConstructorCreator = static args => new global::TORDALOR.DMOManagement.Operations.RecognitionAutomationSettings((global::System.TimeSpan)args[0], (global::TORDALOR.DMOManagement.Operations.LoginSettings)args[1], (global::TORDALOR.DMOManagement.Operations.MainWindowSettings)args[2], (global::TORDALOR.DMOManagement.Operations.DictationBoxWindowSettings)args[3], (global::TORDALOR.DMOManagement.Operations.RecognitionOperationSettings)args[4], (global::TORDALOR.DMOManagement.Operations.UpdateNotificationWindowSettings)args[5], (global::TORDALOR.DMOManagement.Operations.DMOProcessSettings)args[6], (global::System.TimeSpan)args[7], (global::System.Collections.Generic.IEnumerable<global::TORDALOR.DMOManagement.Operations.DMOSetupRegistrySettings>)args[8], (global::TORDALOR.DMOManagement.Operations.OptionsWindowSettings)args[9], (global::TORDALOR.DMOManagement.Operations.WatchdogSettings)args[10], ( global::TORDALOR.DMOManagement.Operations.JobQueueSettings)args[11], (global::TORDALOR.DMOManagement.Operations.ComboBoxHandlingSettings)args[12]),
                    PropertyMetadataInitializer = _ => RecognitionAutomationSettingsPropInit(options),
                    ConstructorParameterMetadataInitializer = RecognitionAutomationSettingsCtorParamInit,
                    SerializeHandler = RecognitionAutomationSettingsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}

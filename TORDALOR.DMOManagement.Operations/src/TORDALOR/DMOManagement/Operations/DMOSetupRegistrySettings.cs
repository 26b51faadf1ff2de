/*
 * Names of the registry root, key and value that record the installation.
 */
namespace TORDALOR.DMOManagement.Operations;

public record DMOSetupRegistrySettings
(
    string RootName,
    string KeyName,
    string ValueName
);

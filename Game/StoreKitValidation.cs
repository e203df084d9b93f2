/// <summary>
/// Validates nothing: both Validate overloads report ValidationResult.Failed, the three-argument
/// one also setting errorCode to 0, and is_J_a_i_l_B_r_e_a_k always returns 0.
/// </summary>
public class StoreKitValidation {
    public static StoreKitValidation.ValidationResult Validate(string bundleIdentifier, string bundleVersion, out int errorCode) {
        // 0 matches ValidationError.RECEIPTNOTPRESENT.
        errorCode = 0;
        return StoreKitValidation.ValidationResult.Failed;
    }
    public static StoreKitValidation.ValidationResult Validate(string bundleIdentifier, string bundleVersion) {
        // The error code is dropped, and only the result is returned.
        int errorCode;
        return Validate(bundleIdentifier, bundleVersion, out errorCode);
    }
    public static int is_J_a_i_l_B_r_e_a_k() {
        return 0;
    }
    public StoreKitValidation() {
    }
    public enum ValidationError : int {
        RECEIPTNOTPRESENT = 0,
        OPENRECEIPTFAILED = 1,
        CONTAINERSIGNATUREVALIDATIONFAILED = 2,
        CONTAINERDATACHECKFAILED = 3,
        SIGNATUREVALIDATIONFAILED = 4,
        DECODEPAYLOADFAILED = 5,
        OTHER = 6,
        DATAMISSING = 7,
        BUNDLEIDENTIFIERMISMATCH = 8,
        BUNDLEVERSIONMISMATCH = 9,
        HASHMISMATCH = 10,
        /// <summary>
        /// SUCCEEDED stands apart at 42, so success cannot be tested as a range that follows
        /// HASHMISMATCH.
        /// </summary>
        SUCCEEDED = 42,
    }
    public enum ValidationResult : int {
        Failed = 0,
        Succeeded = 1,
        NoReceiptPresent = 2,
    }
}

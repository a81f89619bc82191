namespace RT.Localization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Strings {
        
        private static RtResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static RtResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new RtResourceManager("RT.Localization.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string A_CONFIGURATION_ERROR_WAS_ENCOUNTERED_PLEASE_CONTACT_YOUR_SYSTEM_ADMINISTRATOR {
            get {
                return ResourceManager.GetString("A_CONFIGURATION_ERROR_WAS_ENCOUNTERED_PLEASE_CONTACT_YOUR_SYSTEM_ADM" +
                        "INISTRATOR", resourceCulture);
            }
        }
        
        public static string A_CONNECTION_COULD_NOT_BE_ESTABLISHED_THE_LICENSING_SERVER_PLEASE_CONTACT_X_FOR_ASSISTANCE {
            get {
                return ResourceManager.GetString("A_CONNECTION_COULD_NOT_BE_ESTABLISHED_THE_LICENSING_SERVER_PLEASE_CON" +
                        "TACT_X_FOR_ASSISTANCE", resourceCulture);
            }
        }
        
        public static string A_CONNECTION_COULD_NOT_BE_ESTABLISHED_WITH_THE_SERVER {
            get {
                return ResourceManager.GetString("A_CONNECTION_COULD_NOT_BE_ESTABLISHED_WITH_THE_SERVER", resourceCulture);
            }
        }
        
        public static string A_CUSTOMER_NUMBER_AND_PRODUCT_KEY_MUST_BE_PROVIDED_ACTIVE_THIS_SERVER {
            get {
                return ResourceManager.GetString("A_CUSTOMER_NUMBER_AND_PRODUCT_KEY_MUST_BE_PROVIDED_ACTIVE_THIS_SERVER", resourceCulture);
            }
        }
        
        public static string A_DATE_FIELD {
            get {
                return ResourceManager.GetString("A_DATE_FIELD", resourceCulture);
            }
        }
        
        public static string A_DELAY_CODE_IS_REQUIRED_AND_HAS_NOT_BEEN_PROVIDED {
            get {
                return ResourceManager.GetString("A_DELAY_CODE_IS_REQUIRED_AND_HAS_NOT_BEEN_PROVIDED", resourceCulture);
            }
        }
        
        public static string A_FILE_MUST_BE_SELECTED_BEFORE_UPLOADING {
            get {
                return ResourceManager.GetString("A_FILE_MUST_BE_SELECTED_BEFORE_UPLOADING", resourceCulture);
            }
        }
        
        public static string A_GAP_OF {
            get {
                return ResourceManager.GetString("A_GAP_OF", resourceCulture);
            }
        }
        
        public static string A_GAP_OF__MINUTES_EXISTS_FOR_THE_CURRENT_PAY_PERIOD_DAY_CHOOSE {
            get {
                return ResourceManager.GetString("A_GAP_OF__MINUTES_EXISTS_FOR_THE_CURRENT_PAY_PERIOD_DAY_CHOOSE", resourceCulture);
            }
        }
        
        public static string A_NUMERIC_FIELD {
            get {
                return ResourceManager.GetString("A_NUMERIC_FIELD", resourceCulture);
            }
        }
        
        public static string A_PASSWORD_CHANGE_IS_REQUIRED {
            get {
                return ResourceManager.GetString("A_PASSWORD_CHANGE_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string A_PROBLEM_WAS_ENCOUNTERED_ADDING_ITEM_NEEDEDITEM_TO_THE_REQUEST_PLEASE_REMOVE_IT_and_try_again {
            get {
                return ResourceManager.GetString("A_PROBLEM_WAS_ENCOUNTERED_ADDING_ITEM_NEEDEDITEM_TO_THE_REQUEST_PLEAS" +
                        "E_REMOVE_IT_and_try_again", resourceCulture);
            }
        }
        
        public static string A_RESPONSE_FROM_THE_SERVER_WAS_NOT_RECEIVED {
            get {
                return ResourceManager.GetString("A_RESPONSE_FROM_THE_SERVER_WAS_NOT_RECEIVED", resourceCulture);
            }
        }
        
        public static string A_SIGNATURE_IS_REQUIRED {
            get {
                return ResourceManager.GetString("A_SIGNATURE_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string A_VALID_SCHEDULED_DATE_MUST_BE_PROVIDED {
            get {
                return ResourceManager.GetString("A_VALID_SCHEDULED_DATE_MUST_BE_PROVIDED", resourceCulture);
            }
        }
        
        public static string A_VALID_START_DATE_MUST_BE_PROVIDED {
            get {
                return ResourceManager.GetString("A_VALID_START_DATE_MUST_BE_PROVIDED", resourceCulture);
            }
        }
        
        public static string ACCESS_DENIED {
            get {
                return ResourceManager.GetString("ACCESS_DENIED", resourceCulture);
            }
        }
        
        public static string ACCESS_DENIED_FOR_X_USER_Y {
            get {
                return ResourceManager.GetString("ACCESS_DENIED_FOR_X_USER_Y", resourceCulture);
            }
        }
        
        public static string ACCESS_TO_ATTACHMENT_STORAGE_LOCATION_DENIED {
            get {
                return ResourceManager.GetString("ACCESS_TO_ATTACHMENT_STORAGE_LOCATION_DENIED", resourceCulture);
            }
        }
        
        public static string ACTION {
            get {
                return ResourceManager.GetString("ACTION", resourceCulture);
            }
        }
        
        public static string ACTION_TO_PERFORM {
            get {
                return ResourceManager.GetString("ACTION_TO_PERFORM", resourceCulture);
            }
        }
        
        public static string ACTIONS {
            get {
                return ResourceManager.GetString("ACTIONS", resourceCulture);
            }
        }
        
        public static string ACTIVITY {
            get {
                return ResourceManager.GetString("ACTIVITY", resourceCulture);
            }
        }
        
        public static string ACTIVITY_CODE {
            get {
                return ResourceManager.GetString("ACTIVITY_CODE", resourceCulture);
            }
        }
        
        public static string ACTIVITY_CODE_IS_REQUIRED {
            get {
                return ResourceManager.GetString("ACTIVITY_CODE_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string ACTIVITY_COLUMN_NAME_PROPERTY_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("ACTIVITY_COLUMN_NAME_PROPERTY_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        public static string ADD {
            get {
                return ResourceManager.GetString("ADD", resourceCulture);
            }
        }
        
        public static string ADD_ASSISTANT {
            get {
                return ResourceManager.GetString("ADD_ASSISTANT", resourceCulture);
            }
        }
        
        public static string ADD_ATTACHMENT_X {
            get {
                return ResourceManager.GetString("ADD_ATTACHMENT_X", resourceCulture);
            }
        }
        
        public static string ADD_DETAIL {
            get {
                return ResourceManager.GetString("ADD_DETAIL", resourceCulture);
            }
        }
        
        public static string ADD_EQUIPMENT {
            get {
                return ResourceManager.GetString("ADD_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string ADD_ITEM {
            get {
                return ResourceManager.GetString("ADD_ITEM", resourceCulture);
            }
        }
        
        public static string ADD_LINKED_DETAIL {
            get {
                return ResourceManager.GetString("ADD_LINKED_DETAIL", resourceCulture);
            }
        }
        
        public static string ADD_NOTE {
            get {
                return ResourceManager.GetString("ADD_NOTE", resourceCulture);
            }
        }
        
        public static string ADDITIONAL_USER_DATA {
            get {
                return ResourceManager.GetString("ADDITIONAL_USER_DATA", resourceCulture);
            }
        }
        
        public static string ADDRESS {
            get {
                return ResourceManager.GetString("ADDRESS", resourceCulture);
            }
        }
        
        public static string ADMINSTER_RT {
            get {
                return ResourceManager.GetString("ADMINSTER_RT", resourceCulture);
            }
        }
        
        public static string ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REARRIVAL_AND_DEPARTURE_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REARRIVAL_AND_DEPARTURE_IS_NOT_ENAB" +
                        "LED", resourceCulture);
            }
        }
        
        public static string ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REDISPATCHING_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ADVANCED_LABOR_OPTIONS_BIGGER_THAN_REDISPATCHING_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ADVANCED_LABOR_OPTIONS_BIGGER_THAN_UNDISPATCHING_POST_COMPLETION_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ADVANCED_LABOR_OPTIONS_BIGGER_THAN_UNDISPATCHING_POST_COMPLETION_IS_NO" +
                        "T_ENABLED", resourceCulture);
            }
        }
        
        public static string ADVANCED_LABOR_OPTIONS_BIGGER_THAN_UNDISPATCHING_PRE_ARRIVAL_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ADVANCED_LABOR_OPTIONS_BIGGER_THAN_UNDISPATCHING_PRE_ARRIVAL_IS_NOT_EN" +
                        "ABLED", resourceCulture);
            }
        }
        
        public static string AHTHENTICIAN_ERROR_THE_USER_AND_PASSWORD_COMBINATION {
            get {
                return ResourceManager.GetString("AHTHENTICIAN_ERROR_THE_USER_AND_PASSWORD_COMBINATION", resourceCulture);
            }
        }
        
        public static string ALL_CLOSED_STATUSES {
            get {
                return ResourceManager.GetString("ALL_CLOSED_STATUSES", resourceCulture);
            }
        }
        
        public static string ALL_CUSTOMERS {
            get {
                return ResourceManager.GetString("ALL_CUSTOMERS", resourceCulture);
            }
        }
        
        public static string ALL_DATES {
            get {
                return ResourceManager.GetString("ALL_DATES", resourceCulture);
            }
        }
        
        public static string ALL_OPEN_STATUSES {
            get {
                return ResourceManager.GetString("ALL_OPEN_STATUSES", resourceCulture);
            }
        }
        
        public static string ALL_STATUSES {
            get {
                return ResourceManager.GetString("ALL_STATUSES", resourceCulture);
            }
        }
        
        public static string ALL_TECHNICIANS {
            get {
                return ResourceManager.GetString("ALL_TECHNICIANS", resourceCulture);
            }
        }
        
        public static string ALL_TERRITORIES {
            get {
                return ResourceManager.GetString("ALL_TERRITORIES", resourceCulture);
            }
        }
        
        public static string ALLOW_ASSISTS_BIGGER_THAN_EDIT_ASSISTANS_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_ASSISTS_BIGGER_THAN_EDIT_ASSISTANS_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_ASSISTS_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_ASSISTS_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_CALL_CREATE_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_CALL_CREATE_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_CALL_TYPE_CHANGE_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_CALL_TYPE_CHANGE_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_DESCRIPTION_EDIT_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_DESCRIPTION_EDIT_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_EQUIPMENT_REPLACE_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_EQUIPMENT_REPLACE_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_IP_ADDRESS_EDIT_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_IP_ADDRESS_EDIT_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_LOCATION_REMARKS_EDIT_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_LOCATION_REMARKS_EDIT_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_MAC_ADDRESS_EDIT_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_MAC_ADDRESS_EDIT_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALLOW_UNKNOWN_EQUIPMENT_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("ALLOW_UNKNOWN_EQUIPMENT_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string ALREADY_DISPATCHED {
            get {
                return ResourceManager.GetString("ALREADY_DISPATCHED", resourceCulture);
            }
        }
        
        public static string AMOUNT {
            get {
                return ResourceManager.GetString("AMOUNT", resourceCulture);
            }
        }
        
        public static string AMOUNT_DUE {
            get {
                return ResourceManager.GetString("AMOUNT_DUE", resourceCulture);
            }
        }
        
        public static string AN_ANSWER_TO_THE_QUESTION_MUST_BE_PROVIDED {
            get {
                return ResourceManager.GetString("AN_ANSWER_TO_THE_QUESTION_MUST_BE_PROVIDED", resourceCulture);
            }
        }
        
        public static string AN_EMAIL_ADDRESS_IS_REQUIRED {
            get {
                return ResourceManager.GetString("AN_EMAIL_ADDRESS_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string AN_ERROR_OCCURRED_LOADING_THE_REMOTE_TECH_OFFLINE_CLIENT {
            get {
                return ResourceManager.GetString("AN_ERROR_OCCURRED_LOADING_THE_REMOTE_TECH_OFFLINE_CLIENT", resourceCulture);
            }
        }
        
        public static string AN_INVENTORY_REQUEST_MUST_CONTAIN_AT_LEAST_ONE_ITEM {
            get {
                return ResourceManager.GetString("AN_INVENTORY_REQUEST_MUST_CONTAIN_AT_LEAST_ONE_ITEM", resourceCulture);
            }
        }
        
        public static string APPLICATION_ERROR {
            get {
                return ResourceManager.GetString("APPLICATION_ERROR", resourceCulture);
            }
        }
        
        public static string ARRIVAL {
            get {
                return ResourceManager.GetString("ARRIVAL", resourceCulture);
            }
        }
        
        public static string ARRIVAL_TIME_MUST_BE_LATER_THAN_DISPATCH_TIME {
            get {
                return ResourceManager.GetString("ARRIVAL_TIME_MUST_BE_LATER_THAN_DISPATCH_TIME", resourceCulture);
            }
        }
        
        public static string ARRIVAL_TIME_MUST_BE_SET_IF_DEPARTURE_IS_SET {
            get {
                return ResourceManager.GetString("ARRIVAL_TIME_MUST_BE_SET_IF_DEPARTURE_IS_SET", resourceCulture);
            }
        }
        
        public static string ARRIVAL_TIME_MUST_BE_SET_IF_END_ODOMETER_IS_SET {
            get {
                return ResourceManager.GetString("ARRIVAL_TIME_MUST_BE_SET_IF_END_ODOMETER_IS_SET", resourceCulture);
            }
        }
        
        public static string ARRIVE {
            get {
                return ResourceManager.GetString("ARRIVE", resourceCulture);
            }
        }
        
        public static string ARRIVED {
            get {
                return ResourceManager.GetString("ARRIVED", resourceCulture);
            }
        }
        
        public static string ASSISTANTS {
            get {
                return ResourceManager.GetString("ASSISTANTS", resourceCulture);
            }
        }
        
        public static string ASSISTANTS_CANNOT_BE_REMOVED_DUE_TO_CALLS_CURRENT_STATUS {
            get {
                return ResourceManager.GetString("ASSISTANTS_CANNOT_BE_REMOVED_DUE_TO_CALLS_CURRENT_STATUS", resourceCulture);
            }
        }
        
        public static string AT_LEAST_ONE_BIN_MUST_RESIDE_IN_THE_TECHNICIANS_WAREHOUSE {
            get {
                return ResourceManager.GetString("AT_LEAST_ONE_BIN_MUST_RESIDE_IN_THE_TECHNICIANS_WAREHOUSE", resourceCulture);
            }
        }
        
        public static string AT_LEAST_ONE_MATERIAL_MUST_BE_MARKED_NEEDED_TO_PLACE_THIS_CALL_ON_HOLD_FOR_PARTS {
            get {
                return ResourceManager.GetString("AT_LEAST_ONE_MATERIAL_MUST_BE_MARKED_NEEDED_TO_PLACE_THIS_CALL_ON_HOLD" +
                        "_FOR_PARTS", resourceCulture);
            }
        }
        
        public static string ATTACHMENT {
            get {
                return ResourceManager.GetString("ATTACHMENT", resourceCulture);
            }
        }
        
        public static string ATTACHMENTS {
            get {
                return ResourceManager.GetString("ATTACHMENTS", resourceCulture);
            }
        }
        
        public static string ATTACHMENTS_FOR {
            get {
                return ResourceManager.GetString("ATTACHMENTS_FOR", resourceCulture);
            }
        }
        
        public static string AUTO_FILLED_FROM_PRODUCT {
            get {
                return ResourceManager.GetString("AUTO_FILLED_FROM_PRODUCT", resourceCulture);
            }
        }
        
        public static string AVAILABLE {
            get {
                return ResourceManager.GetString("AVAILABLE", resourceCulture);
            }
        }
        
        public static string AVG_12_MONTH {
            get {
                return ResourceManager.GetString("AVG_12_MONTH", resourceCulture);
            }
        }
        
        public static string AVG_3_MONTH {
            get {
                return ResourceManager.GetString("AVG_3_MONTH", resourceCulture);
            }
        }
        
        public static string AVG_6_MONTH {
            get {
                return ResourceManager.GetString("AVG_6_MONTH", resourceCulture);
            }
        }
        
        public static string AVG_INSTALL {
            get {
                return ResourceManager.GetString("AVG_INSTALL", resourceCulture);
            }
        }
        
        public static string BACK {
            get {
                return ResourceManager.GetString("BACK", resourceCulture);
            }
        }
        
        public static string BADSYNC_DATE_NEEDED {
            get {
                return ResourceManager.GetString("BADSYNC_DATE_NEEDED", resourceCulture);
            }
        }
        
        public static string BADSYNC_DELIVERY_METHOD {
            get {
                return ResourceManager.GetString("BADSYNC_DELIVERY_METHOD", resourceCulture);
            }
        }
        
        public static string BADSYNC_NOTES {
            get {
                return ResourceManager.GetString("BADSYNC_NOTES", resourceCulture);
            }
        }
        
        public static string BADSYNCDATA_DESCRIPTION {
            get {
                return ResourceManager.GetString("BADSYNCDATA_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string BC {
            get {
                return ResourceManager.GetString("BC", resourceCulture);
            }
        }
        
        public static string BEGINCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("BEGINCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        public static string BEN_DESC {
            get {
                return ResourceManager.GetString("BEN_DESC", resourceCulture);
            }
        }
        
        public static string BILL {
            get {
                return ResourceManager.GetString("BILL", resourceCulture);
            }
        }
        
        public static string BILL_CODE {
            get {
                return ResourceManager.GetString("BILL_CODE", resourceCulture);
            }
        }
        
        public static string BIN {
            get {
                return ResourceManager.GetString("BIN", resourceCulture);
            }
        }
        
        public static string BINS {
            get {
                return ResourceManager.GetString("BINS", resourceCulture);
            }
        }
        
        public static string CALL {
            get {
                return ResourceManager.GetString("CALL", resourceCulture);
            }
        }
        
        public static string CALL_ARRIVAL {
            get {
                return ResourceManager.GetString("CALL_ARRIVAL", resourceCulture);
            }
        }
        
        public static string CALL_CANNOT_BE_CLOSE_DUE_TO_ISSUES {
            get {
                return ResourceManager.GetString("CALL_CANNOT_BE_CLOSE_DUE_TO_ISSUES", resourceCulture);
            }
        }
        
        public static string CALL_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("CALL_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string CALL_CANNOT_BE_SCHEDULED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("CALL_CANNOT_BE_SCHEDULED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string CALL_CANNOT_BE_UNSCHEDULED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("CALL_CANNOT_BE_UNSCHEDULED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string CALL_COMPLETED {
            get {
                return ResourceManager.GetString("CALL_COMPLETED", resourceCulture);
            }
        }
        
        public static string CALL_COULD_NOT_BE_LOADED {
            get {
                return ResourceManager.GetString("CALL_COULD_NOT_BE_LOADED", resourceCulture);
            }
        }
        
        public static string CALL_DESCRIPTION {
            get {
                return ResourceManager.GetString("CALL_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string CALL_ENTERED_VIA_X {
            get {
                return ResourceManager.GetString("CALL_ENTERED_VIA_X", resourceCulture);
            }
        }
        
        public static string CALL_HAS_BEEN_CANCELED_OR_INVOICED_ON_THE_SERVER_REMOTE_CALL_IS_NO_LONGER_VALID {
            get {
                return ResourceManager.GetString("CALL_HAS_BEEN_CANCELED_OR_INVOICED_ON_THE_SERVER_REMOTE_CALL_IS_NO_LON" +
                        "GER_VALID", resourceCulture);
            }
        }
        
        public static string CALL_IS_NO_LONGER_ASSIGNED_TO_THIS_TECHNICIAN {
            get {
                return ResourceManager.GetString("CALL_IS_NO_LONGER_ASSIGNED_TO_THIS_TECHNICIAN", resourceCulture);
            }
        }
        
        public static string CALL_IS_NOT_EDITABLE {
            get {
                return ResourceManager.GetString("CALL_IS_NOT_EDITABLE", resourceCulture);
            }
        }
        
        public static string CALL_NOTES {
            get {
                return ResourceManager.GetString("CALL_NOTES", resourceCulture);
            }
        }
        
        public static string CALL_NUMBER {
            get {
                return ResourceManager.GetString("CALL_NUMBER", resourceCulture);
            }
        }
        
        public static string CALL_PDF_SUMMARY {
            get {
                return ResourceManager.GetString("CALL_PDF_SUMMARY", resourceCulture);
            }
        }
        
        public static string CALL_RECEIVED {
            get {
                return ResourceManager.GetString("CALL_RECEIVED", resourceCulture);
            }
        }
        
        public static string CALL_RESCHEDULED {
            get {
                return ResourceManager.GetString("CALL_RESCHEDULED", resourceCulture);
            }
        }
        
        public static string CALL_SEARCH {
            get {
                return ResourceManager.GetString("CALL_SEARCH", resourceCulture);
            }
        }
        
        public static string CALL_SPECIFIED_DOES_NOT_APPEAR_TO_EXIST {
            get {
                return ResourceManager.GetString("CALL_SPECIFIED_DOES_NOT_APPEAR_TO_EXIST", resourceCulture);
            }
        }
        
        public static string CALL_TYPE {
            get {
                return ResourceManager.GetString("CALL_TYPE", resourceCulture);
            }
        }
        
        public static string CALL_TYPE_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("CALL_TYPE_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string CALL_TYPES {
            get {
                return ResourceManager.GetString("CALL_TYPES", resourceCulture);
            }
        }
        
        public static string CALLER {
            get {
                return ResourceManager.GetString("CALLER", resourceCulture);
            }
        }
        
        public static string CALLER_CONTACT_NOTES {
            get {
                return ResourceManager.GetString("CALLER_CONTACT_NOTES", resourceCulture);
            }
        }
        
        public static string CALLERCONTACT {
            get {
                return ResourceManager.GetString("CALLERCONTACT", resourceCulture);
            }
        }
        
        public static string CALLID_IS_REQUIRED_AND_WAS_NOT_SUPPLIED {
            get {
                return ResourceManager.GetString("CALLID_IS_REQUIRED_AND_WAS_NOT_SUPPLIED", resourceCulture);
            }
        }
        
        public static string CALLS {
            get {
                return ResourceManager.GetString("CALLS", resourceCulture);
            }
        }
        
        public static string CALLS_FOR {
            get {
                return ResourceManager.GetString("CALLS_FOR", resourceCulture);
            }
        }
        
        public static string CALLS_FOR_UNKNOWN_EQUIPMENT_ITEMS_CANNOT_BE_INVOICED_CALL_WILL_NEED_TO_BE_RESOLVED_TO_KNOWN_EQUIPOMENT_ITEM_PRIOR_TO_INVOICING {
            get {
                return ResourceManager.GetString("CALLS_FOR_UNKNOWN_EQUIPMENT_ITEMS_CANNOT_BE_INVOICED_CALL_WILL_NEED_T" +
                        "O_BE_RESOLVED_TO_KNOWN_EQUIPOMENT_ITEM_PRIOR_TO_INVOICING", resourceCulture);
            }
        }
        
        public static string CANCEL {
            get {
                return ResourceManager.GetString("CANCEL", resourceCulture);
            }
        }
        
        public static string CANCELLED {
            get {
                return ResourceManager.GetString("CANCELLED", resourceCulture);
            }
        }
        
        public static string CANNOT_ARRIVE_SCAN_RESULT_DOES_NOT_MATCH_FORMAT_USED_WAS_X {
            get {
                return ResourceManager.GetString("CANNOT_ARRIVE_SCAN_RESULT_DOES_NOT_MATCH_FORMAT_USED_WAS_X", resourceCulture);
            }
        }
        
        public static string CANNOT_DEPART_SCAN_RESULT_DOES_NOT_MATCH_FORMAT_USED_WAS_X {
            get {
                return ResourceManager.GetString("CANNOT_DEPART_SCAN_RESULT_DOES_NOT_MATCH_FORMAT_USED_WAS_X", resourceCulture);
            }
        }
        
        public static string CANNOT_FIND_ATTACHMENT_PATH {
            get {
                return ResourceManager.GetString("CANNOT_FIND_ATTACHMENT_PATH", resourceCulture);
            }
        }
        
        public static string CANNOT_PULL_FROM_PRIMARY_TECHNICIAN {
            get {
                return ResourceManager.GetString("CANNOT_PULL_FROM_PRIMARY_TECHNICIAN", resourceCulture);
            }
        }
        
        public static string CANNOT_PUSH_TO_ANOTHER_TECHNICIAN {
            get {
                return ResourceManager.GetString("CANNOT_PUSH_TO_ANOTHER_TECHNICIAN", resourceCulture);
            }
        }
        
        public static string CANNOT_UNDISPATCH_ARRIVED_CALL {
            get {
                return ResourceManager.GetString("CANNOT_UNDISPATCH_ARRIVED_CALL", resourceCulture);
            }
        }
        
        public static string CANT_FIND_CUSTOMER_MATCHING_YOUR_SPECIFICATION {
            get {
                return ResourceManager.GetString("CANT_FIND_CUSTOMER_MATCHING_YOUR_SPECIFICATION", resourceCulture);
            }
        }
        
        public static string CANT_FIND_EQUIPMENT_MATCHING_YOUR_SPECIFICATION {
            get {
                return ResourceManager.GetString("CANT_FIND_EQUIPMENT_MATCHING_YOUR_SPECIFICATION", resourceCulture);
            }
        }
        
        public static string CANT_REASSIGN_CALLS_THAT_HAVE_MATERIALS_ALREADY_RECORDED {
            get {
                return ResourceManager.GetString("CANT_REASSIGN_CALLS_THAT_HAVE_MATERIALS_ALREADY_RECORDED", resourceCulture);
            }
        }
        
        public static string CANT_SUBMIT_THIS_TIME_CARD_ID_BECAUSE_IT_DOESNT_EXIST {
            get {
                return ResourceManager.GetString("CANT_SUBMIT_THIS_TIME_CARD_ID_BECAUSE_IT_DOESNT_EXIST", resourceCulture);
            }
        }
        
        public static string CANT_SUBMIT_THIS_TIME_CARD_TIMECARDDESCRIPTION_BECAUSE_IT_IS_TIMECARDSTATUS {
            get {
                return ResourceManager.GetString("CANT_SUBMIT_THIS_TIME_CARD_TIMECARDDESCRIPTION_BECAUSE_IT_IS_TIMECARDS" +
                        "TATUS", resourceCulture);
            }
        }
        
        public static string CATEGORY {
            get {
                return ResourceManager.GetString("CATEGORY", resourceCulture);
            }
        }
        
        public static string CHANGE {
            get {
                return ResourceManager.GetString("CHANGE", resourceCulture);
            }
        }
        
        public static string CHANGE_EQUPMENT_ITEM {
            get {
                return ResourceManager.GetString("CHANGE_EQUPMENT_ITEM", resourceCulture);
            }
        }
        
        public static string CHANGE_ORDER {
            get {
                return ResourceManager.GetString("CHANGE_ORDER", resourceCulture);
            }
        }
        
        public static string CHANGE_ORDER_CREATED {
            get {
                return ResourceManager.GetString("CHANGE_ORDER_CREATED", resourceCulture);
            }
        }
        
        public static string CHANGE_ORDER_SUCCESSFULLY_CREATED {
            get {
                return ResourceManager.GetString("CHANGE_ORDER_SUCCESSFULLY_CREATED", resourceCulture);
            }
        }
        
        public static string CHANGE_PASSWORD {
            get {
                return ResourceManager.GetString("CHANGE_PASSWORD", resourceCulture);
            }
        }
        
        public static string CHANGE_TECH {
            get {
                return ResourceManager.GetString("CHANGE_TECH", resourceCulture);
            }
        }
        
        public static string CHANGES_SUCCESSFULLY_SAVED {
            get {
                return ResourceManager.GetString("CHANGES_SUCCESSFULLY_SAVED", resourceCulture);
            }
        }
        
        public static string CHECKED_OUT_IN_ANOTHER_APPLICATION {
            get {
                return ResourceManager.GetString("CHECKED_OUT_IN_ANOTHER_APPLICATION", resourceCulture);
            }
        }
        
        public static string CHECKING_CLIENT_VERSION {
            get {
                return ResourceManager.GetString("CHECKING_CLIENT_VERSION", resourceCulture);
            }
        }
        
        public static string CHOOSE {
            get {
                return ResourceManager.GetString("CHOOSE", resourceCulture);
            }
        }
        
        public static string CHOOSE_FILE {
            get {
                return ResourceManager.GetString("CHOOSE_FILE", resourceCulture);
            }
        }
        
        public static string CHOOSE_HOLD {
            get {
                return ResourceManager.GetString("CHOOSE_HOLD", resourceCulture);
            }
        }
        
        public static string CHOOSE_PAY_PERIOD {
            get {
                return ResourceManager.GetString("CHOOSE_PAY_PERIOD", resourceCulture);
            }
        }
        
        public static string CHOOSE_PROBLEM {
            get {
                return ResourceManager.GetString("CHOOSE_PROBLEM", resourceCulture);
            }
        }
        
        public static string CHOOSE_REPAIR {
            get {
                return ResourceManager.GetString("CHOOSE_REPAIR", resourceCulture);
            }
        }
        
        public static string CITY {
            get {
                return ResourceManager.GetString("CITY", resourceCulture);
            }
        }
        
        public static string CLEAR {
            get {
                return ResourceManager.GetString("CLEAR", resourceCulture);
            }
        }
        
        public static string CLEARED {
            get {
                return ResourceManager.GetString("CLEARED", resourceCulture);
            }
        }
        
        public static string CLICK_TO_SIGN {
            get {
                return ResourceManager.GetString("CLICK_TO_SIGN", resourceCulture);
            }
        }
        
        public static string CLOSE {
            get {
                return ResourceManager.GetString("CLOSE", resourceCulture);
            }
        }
        
        public static string CLOSE_CALL {
            get {
                return ResourceManager.GetString("CLOSE_CALL", resourceCulture);
            }
        }
        
        public static string CLOSE_DATE {
            get {
                return ResourceManager.GetString("CLOSE_DATE", resourceCulture);
            }
        }
        
        public static string CLOSE_TIME_ENTRY_BEFORE_DISPATCH {
            get {
                return ResourceManager.GetString("CLOSE_TIME_ENTRY_BEFORE_DISPATCH", resourceCulture);
            }
        }
        
        public static string CLOSED {
            get {
                return ResourceManager.GetString("CLOSED", resourceCulture);
            }
        }
        
        public static string CODES {
            get {
                return ResourceManager.GetString("CODES", resourceCulture);
            }
        }
        
        public static string COLLISION_HAS_OCCURRED {
            get {
                return ResourceManager.GetString("COLLISION_HAS_OCCURRED", resourceCulture);
            }
        }
        
        public static string COMPANY {
            get {
                return ResourceManager.GetString("COMPANY", resourceCulture);
            }
        }
        
        public static string COMPLETE {
            get {
                return ResourceManager.GetString("COMPLETE", resourceCulture);
            }
        }
        
        public static string COMPLETED {
            get {
                return ResourceManager.GetString("COMPLETED", resourceCulture);
            }
        }
        
        public static string CONFIGURATION {
            get {
                return ResourceManager.GetString("CONFIGURATION", resourceCulture);
            }
        }
        
        public static string CONFIGURATION_ERROR {
            get {
                return ResourceManager.GetString("CONFIGURATION_ERROR", resourceCulture);
            }
        }
        
        public static string CONFIRM {
            get {
                return ResourceManager.GetString("CONFIRM", resourceCulture);
            }
        }
        
        public static string CONFIRM_ODOMETERS {
            get {
                return ResourceManager.GetString("CONFIRM_ODOMETERS", resourceCulture);
            }
        }
        
        public static string CONFIRM_PASSWORD {
            get {
                return ResourceManager.GetString("CONFIRM_PASSWORD", resourceCulture);
            }
        }
        
        public static string CONFLICT {
            get {
                return ResourceManager.GetString("CONFLICT", resourceCulture);
            }
        }
        
        public static string CONFLICTCOUNT_UNRESOLVED_CONFLICT {
            get {
                return ResourceManager.GetString("CONFLICTCOUNT_UNRESOLVED_CONFLICT", resourceCulture);
            }
        }
        
        public static string CONFLICTSTOSTRING_UNRESOLVED_CONFLICTS {
            get {
                return ResourceManager.GetString("CONFLICTSTOSTRING_UNRESOLVED_CONFLICTS", resourceCulture);
            }
        }
        
        public static string CONNECTING_TO_SERVER {
            get {
                return ResourceManager.GetString("CONNECTING_TO_SERVER", resourceCulture);
            }
        }
        
        public static string CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("CONNECTION_ERROR", resourceCulture);
            }
        }
        
        public static string CONTACT {
            get {
                return ResourceManager.GetString("CONTACT", resourceCulture);
            }
        }
        
        public static string CONTACT_FAX {
            get {
                return ResourceManager.GetString("CONTACT_FAX", resourceCulture);
            }
        }
        
        public static string CONTACT_PHONE {
            get {
                return ResourceManager.GetString("CONTACT_PHONE", resourceCulture);
            }
        }
        
        public static string CONTINUE {
            get {
                return ResourceManager.GetString("CONTINUE", resourceCulture);
            }
        }
        
        public static string CONTRACT {
            get {
                return ResourceManager.GetString("CONTRACT", resourceCulture);
            }
        }
        
        public static string CONTRACT_NOTES {
            get {
                return ResourceManager.GetString("CONTRACT_NOTES", resourceCulture);
            }
        }
        
        public static string CONTRACT_TYPE {
            get {
                return ResourceManager.GetString("CONTRACT_TYPE", resourceCulture);
            }
        }
        
        public static string COPYRIGHT_MESSAGE {
            get {
                return ResourceManager.GetString("COPYRIGHT_MESSAGE", resourceCulture);
            }
        }
        
        public static string COULD_NOT_ADD_ITEM_TYPE_OF_FORMAT_READ_WAS_X {
            get {
                return ResourceManager.GetString("COULD_NOT_ADD_ITEM_TYPE_OF_FORMAT_READ_WAS_X", resourceCulture);
            }
        }
        
        public static string COULD_NOT_COMPLETE_CALL {
            get {
                return ResourceManager.GetString("COULD_NOT_COMPLETE_CALL", resourceCulture);
            }
        }
        
        public static string COULD_NOT_FIND_TIME_ENTRY_REQUESTED {
            get {
                return ResourceManager.GetString("COULD_NOT_FIND_TIME_ENTRY_REQUESTED", resourceCulture);
            }
        }
        
        public static string COULD_NOT_INCOMPLETE_CALL {
            get {
                return ResourceManager.GetString("COULD_NOT_INCOMPLETE_CALL", resourceCulture);
            }
        }
        
        public static string COULD_NOT_LOAD_TECHNICIAN_INFORMATION {
            get {
                return ResourceManager.GetString("COULD_NOT_LOAD_TECHNICIAN_INFORMATION", resourceCulture);
            }
        }
        
        public static string COULD_NOT_READ_BARCODE_OR_QR_CODE_FROM_IMAGE_CLICK_SCAN_TO_SCAN_AGAIN {
            get {
                return ResourceManager.GetString("COULD_NOT_READ_BARCODE_OR_QR_CODE_FROM_IMAGE_CLICK_SCAN_TO_SCAN_AGAIN", resourceCulture);
            }
        }
        
        public static string COULD_NOT_SEND_EMAIL {
            get {
                return ResourceManager.GetString("COULD_NOT_SEND_EMAIL", resourceCulture);
            }
        }
        
        public static string CREATE {
            get {
                return ResourceManager.GetString("CREATE", resourceCulture);
            }
        }
        
        public static string CREATE_CALL {
            get {
                return ResourceManager.GetString("CREATE_CALL", resourceCulture);
            }
        }
        
        public static string CREATE_DATE {
            get {
                return ResourceManager.GetString("CREATE_DATE", resourceCulture);
            }
        }
        
        public static string CREATE_EQUIPMENT_ON_INVOICE {
            get {
                return ResourceManager.GetString("CREATE_EQUIPMENT_ON_INVOICE", resourceCulture);
            }
        }
        
        public static string CREATE_TIMECARD {
            get {
                return ResourceManager.GetString("CREATE_TIMECARD", resourceCulture);
            }
        }
        
        public static string CREATOR {
            get {
                return ResourceManager.GetString("CREATOR", resourceCulture);
            }
        }
        
        public static string CREDITS {
            get {
                return ResourceManager.GetString("CREDITS", resourceCulture);
            }
        }
        
        public static string CURRENT_ODOMETER {
            get {
                return ResourceManager.GetString("CURRENT_ODOMETER", resourceCulture);
            }
        }
        
        public static string CURRENT_USER_DATA {
            get {
                return ResourceManager.GetString("CURRENT_USER_DATA", resourceCulture);
            }
        }
        
        public static string CURRENTLY_OFFLINE_MESSAGE {
            get {
                return ResourceManager.GetString("CURRENTLY_OFFLINE_MESSAGE", resourceCulture);
            }
        }
        
        public static string CUSTOM {
            get {
                return ResourceManager.GetString("CUSTOM", resourceCulture);
            }
        }
        
        public static string CUSTOMER {
            get {
                return ResourceManager.GetString("CUSTOMER", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NAME {
            get {
                return ResourceManager.GetString("CUSTOMER_NAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NOTES {
            get {
                return ResourceManager.GetString("CUSTOMER_NOTES", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NUMBER {
            get {
                return ResourceManager.GetString("CUSTOMER_NUMBER", resourceCulture);
            }
        }
        
        public static string CUSTOMERS {
            get {
                return ResourceManager.GetString("CUSTOMERS", resourceCulture);
            }
        }
        
        public static string DATA_LOAD_FAILURE {
            get {
                return ResourceManager.GetString("DATA_LOAD_FAILURE", resourceCulture);
            }
        }
        
        public static string DATABASE__COULD_NOT_BE_IDENTIFIED {
            get {
                return ResourceManager.GetString("DATABASE__COULD_NOT_BE_IDENTIFIED", resourceCulture);
            }
        }
        
        public static string DATE {
            get {
                return ResourceManager.GetString("DATE", resourceCulture);
            }
        }
        
        public static string DATE_NEEDED {
            get {
                return ResourceManager.GetString("DATE_NEEDED", resourceCulture);
            }
        }
        
        public static string DATE_NEEDED_MUST_BE_TODAY_OR_LATER {
            get {
                return ResourceManager.GetString("DATE_NEEDED_MUST_BE_TODAY_OR_LATER", resourceCulture);
            }
        }
        
        public static string DATES {
            get {
                return ResourceManager.GetString("DATES", resourceCulture);
            }
        }
        
        public static string DATES_MUST_BE_ENTERED_IN_EXPECTED_FORMAT_PLEASE_CHECK {
            get {
                return ResourceManager.GetString("DATES_MUST_BE_ENTERED_IN_EXPECTED_FORMAT_PLEASE_CHECK", resourceCulture);
            }
        }
        
        public static string DEFAULT {
            get {
                return ResourceManager.GetString("DEFAULT", resourceCulture);
            }
        }
        
        public static string DELAY_CODE {
            get {
                return ResourceManager.GetString("DELAY_CODE", resourceCulture);
            }
        }
        
        public static string DELAY_CODES {
            get {
                return ResourceManager.GetString("DELAY_CODES", resourceCulture);
            }
        }
        
        public static string DELETE_NOTE {
            get {
                return ResourceManager.GetString("DELETE_NOTE", resourceCulture);
            }
        }
        
        public static string DELETE_THIS_DETAIL {
            get {
                return ResourceManager.GetString("DELETE_THIS_DETAIL", resourceCulture);
            }
        }
        
        public static string DELETE_THIS_FROM_TRANSFER {
            get {
                return ResourceManager.GetString("DELETE_THIS_FROM_TRANSFER", resourceCulture);
            }
        }
        
        public static string DELETE_THIS_LABOR_RECORD_FROM_CALL {
            get {
                return ResourceManager.GetString("DELETE_THIS_LABOR_RECORD_FROM_CALL", resourceCulture);
            }
        }
        
        public static string DELETE_THIS_TIME_ENTRY {
            get {
                return ResourceManager.GetString("DELETE_THIS_TIME_ENTRY", resourceCulture);
            }
        }
        
        public static string DELIVERY_METHOD {
            get {
                return ResourceManager.GetString("DELIVERY_METHOD", resourceCulture);
            }
        }
        
        public static string DELIVERY_METHODS {
            get {
                return ResourceManager.GetString("DELIVERY_METHODS", resourceCulture);
            }
        }
        
        public static string DEPART {
            get {
                return ResourceManager.GetString("DEPART", resourceCulture);
            }
        }
        
        public static string DEPARTED {
            get {
                return ResourceManager.GetString("DEPARTED", resourceCulture);
            }
        }
        
        public static string DEPARTURE {
            get {
                return ResourceManager.GetString("DEPARTURE", resourceCulture);
            }
        }
        
        public static string DEPARTURE_TIME_MUST_BE_LATER_THEN_ARRIVAL_TIME {
            get {
                return ResourceManager.GetString("DEPARTURE_TIME_MUST_BE_LATER_THEN_ARRIVAL_TIME", resourceCulture);
            }
        }
        
        public static string DESCRIPTION {
            get {
                return ResourceManager.GetString("DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DESCRIPTION_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("DESCRIPTION_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string DEST_LOCATION {
            get {
                return ResourceManager.GetString("DEST_LOCATION", resourceCulture);
            }
        }
        
        public static string DEST_WAREHOUSE {
            get {
                return ResourceManager.GetString("DEST_WAREHOUSE", resourceCulture);
            }
        }
        
        public static string DESTINATION {
            get {
                return ResourceManager.GetString("DESTINATION", resourceCulture);
            }
        }
        
        public static string DESTINATION_BIN {
            get {
                return ResourceManager.GetString("DESTINATION_BIN", resourceCulture);
            }
        }
        
        public static string DESTINATION_WAREHOUSE {
            get {
                return ResourceManager.GetString("DESTINATION_WAREHOUSE", resourceCulture);
            }
        }
        
        public static string DETAILED_EDIT {
            get {
                return ResourceManager.GetString("DETAILED_EDIT", resourceCulture);
            }
        }
        
        public static string DISCOUNT {
            get {
                return ResourceManager.GetString("DISCOUNT", resourceCulture);
            }
        }
        
        public static string DISPATCH {
            get {
                return ResourceManager.GetString("DISPATCH", resourceCulture);
            }
        }
        
        public static string DISPATCH_TIME_MUST_BE_SET_IF_ARRIVAL_IS_SET {
            get {
                return ResourceManager.GetString("DISPATCH_TIME_MUST_BE_SET_IF_ARRIVAL_IS_SET", resourceCulture);
            }
        }
        
        public static string DISPATCHED {
            get {
                return ResourceManager.GetString("DISPATCHED", resourceCulture);
            }
        }
        
        public static string DISPATCHING_REQUIRES_A_CONNECTION {
            get {
                return ResourceManager.GetString("DISPATCHING_REQUIRES_A_CONNECTION", resourceCulture);
            }
        }
        
        public static string DISPLAY {
            get {
                return ResourceManager.GetString("DISPLAY", resourceCulture);
            }
        }
        
        public static string DISPLAY_HISTORY_FOR {
            get {
                return ResourceManager.GetString("DISPLAY_HISTORY_FOR", resourceCulture);
            }
        }
        
        public static string DOWNLOAD {
            get {
                return ResourceManager.GetString("DOWNLOAD", resourceCulture);
            }
        }
        
        public static string DOWNLOADING_UPDATES {
            get {
                return ResourceManager.GetString("DOWNLOADING_UPDATES", resourceCulture);
            }
        }
        
        public static string DUE {
            get {
                return ResourceManager.GetString("DUE", resourceCulture);
            }
        }
        
        public static string DUE_BY {
            get {
                return ResourceManager.GetString("DUE_BY", resourceCulture);
            }
        }
        
        public static string DUE_DATE {
            get {
                return ResourceManager.GetString("DUE_DATE", resourceCulture);
            }
        }
        
        public static string DUE_DISPLAY {
            get {
                return ResourceManager.GetString("DUE_DISPLAY", resourceCulture);
            }
        }
        
        public static string EAUTO_HELPDESK_MODULE_NOT_ENABLED {
            get {
                return ResourceManager.GetString("EAUTO_HELPDESK_MODULE_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string EDIT {
            get {
                return ResourceManager.GetString("EDIT", resourceCulture);
            }
        }
        
        public static string EDIT_TRANSFER_DETAIL {
            get {
                return ResourceManager.GetString("EDIT_TRANSFER_DETAIL", resourceCulture);
            }
        }
        
        public static string EMAIL {
            get {
                return ResourceManager.GetString("EMAIL", resourceCulture);
            }
        }
        
        public static string EMAIL_ADDRESS_IS_INVALID_PLEASE_VERIFY_IT_AND_TRY_AGAIN {
            get {
                return ResourceManager.GetString("EMAIL_ADDRESS_IS_INVALID_PLEASE_VERIFY_IT_AND_TRY_AGAIN", resourceCulture);
            }
        }
        
        public static string EMAIL_CALL_SUMMARY {
            get {
                return ResourceManager.GetString("EMAIL_CALL_SUMMARY", resourceCulture);
            }
        }
        
        public static string EMAIL_SUMMARY_TO {
            get {
                return ResourceManager.GetString("EMAIL_SUMMARY_TO", resourceCulture);
            }
        }
        
        public static string EMAILED_SUMMARY_TO {
            get {
                return ResourceManager.GetString("EMAILED_SUMMARY_TO", resourceCulture);
            }
        }
        
        public static string EMPTY_LIST_MESSAGE {
            get {
                return ResourceManager.GetString("EMPTY_LIST_MESSAGE", resourceCulture);
            }
        }
        
        public static string END {
            get {
                return ResourceManager.GetString("END", resourceCulture);
            }
        }
        
        public static string END_ODOMETER {
            get {
                return ResourceManager.GetString("END_ODOMETER", resourceCulture);
            }
        }
        
        public static string END_ODOMETER_CANNOT_BE_LESS_THAN_START_ODOMETER {
            get {
                return ResourceManager.GetString("END_ODOMETER_CANNOT_BE_LESS_THAN_START_ODOMETER", resourceCulture);
            }
        }
        
        public static string END_ODOMETER_CANNOT_BE_NEGATIVE {
            get {
                return ResourceManager.GetString("END_ODOMETER_CANNOT_BE_NEGATIVE", resourceCulture);
            }
        }
        
        public static string END_TIME_ENTRY {
            get {
                return ResourceManager.GetString("END_TIME_ENTRY", resourceCulture);
            }
        }
        
        public static string ENDCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("ENDCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        public static string ENTITYNAME_NOT_IDENTIFIED_INVALID_CODE_ENTITYCODEVALUE_SPECIFIED_FOR_ENTITYCODE {
            get {
                return ResourceManager.GetString("ENTITYNAME_NOT_IDENTIFIED_INVALID_CODE_ENTITYCODEVALUE_SPECIFIED_FOR_" +
                        "ENTITYCODE", resourceCulture);
            }
        }
        
        public static string ENTITYNAME_NOT_IDENTIFIED_INVALID_ID_ENTITYIDVALUE_SPECIFIED_FOR_ENTITYID {
            get {
                return ResourceManager.GetString("ENTITYNAME_NOT_IDENTIFIED_INVALID_ID_ENTITYIDVALUE_SPECIFIED_FOR_ENTI" +
                        "TYID", resourceCulture);
            }
        }
        
        public static string ENTITYNAME_NOT_SPECIFIED_IT_MUST_BE_SPECIFIED_BY_SUPPLYING_THE_CODE_VALUE {
            get {
                return ResourceManager.GetString("ENTITYNAME_NOT_SPECIFIED_IT_MUST_BE_SPECIFIED_BY_SUPPLYING_THE_CODE_V" +
                        "ALUE", resourceCulture);
            }
        }
        
        public static string ENTITYNAME_NOT_SPECIFIED_IT_MUST_BE_SPECIFIED_BY_SUPPLYING_THE_ID_VALUE {
            get {
                return ResourceManager.GetString("ENTITYNAME_NOT_SPECIFIED_IT_MUST_BE_SPECIFIED_BY_SUPPLYING_THE_ID_VAL" +
                        "UE", resourceCulture);
            }
        }
        
        public static string EQ_ITEM_DESC {
            get {
                return ResourceManager.GetString("EQ_ITEM_DESC", resourceCulture);
            }
        }
        
        public static string EQUIP_NUMBER_CANNOT_BE_EXCHANGED_ON_CALL_VERIFY_EQUIP_NUMBER_AND_TRY_AGAIN_CONSIDER_USING_SEARCH_FEATURE_TO_LOCATE_CORRECT_EQUIP_NUMBER {
            get {
                return ResourceManager.GetString("EQUIP_NUMBER_CANNOT_BE_EXCHANGED_ON_CALL_VERIFY_EQUIP_NUMBER_AND_TRY_" +
                        "AGAIN_CONSIDER_USING_SEARCH_FEATURE_TO_LOCATE_CORRECT_EQUIP_NUMBER", resourceCulture);
            }
        }
        
        public static string EQUIPMENT {
            get {
                return ResourceManager.GetString("EQUIPMENT", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_CONTACT {
            get {
                return ResourceManager.GetString("EQUIPMENT_CONTACT", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_ITEM {
            get {
                return ResourceManager.GetString("EQUIPMENT_ITEM", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_ITEM_DESCRIPTION_ABBREVIATION {
            get {
                return ResourceManager.GetString("EQUIPMENT_ITEM_DESCRIPTION_ABBREVIATION", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_LOCATION_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("EQUIPMENT_LOCATION_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_MOVE_DETAIL {
            get {
                return ResourceManager.GetString("EQUIPMENT_MOVE_DETAIL", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_MOVE_DETAILS {
            get {
                return ResourceManager.GetString("EQUIPMENT_MOVE_DETAILS", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_NOTES {
            get {
                return ResourceManager.GetString("EQUIPMENT_NOTES", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_NUMBER {
            get {
                return ResourceManager.GetString("EQUIPMENT_NUMBER", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_OR_CUSTOMER_MUST_BE_SPECIFIED_WHEN_CREATING_A_CALL {
            get {
                return ResourceManager.GetString("EQUIPMENT_OR_CUSTOMER_MUST_BE_SPECIFIED_WHEN_CREATING_A_CALL", resourceCulture);
            }
        }
        
        public static string EQUIPMENT_RESULTS {
            get {
                return ResourceManager.GetString("EQUIPMENT_RESULTS", resourceCulture);
            }
        }
        
        public static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        public static string ESTIMATED_START_ABBREVIATION {
            get {
                return ResourceManager.GetString("ESTIMATED_START_ABBREVIATION", resourceCulture);
            }
        }
        
        public static string ESTIMATED_START_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("ESTIMATED_START_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string EXCHANGE_EQUIPMENT_DETAIL {
            get {
                return ResourceManager.GetString("EXCHANGE_EQUIPMENT_DETAIL", resourceCulture);
            }
        }
        
        public static string EXTENDED_INVENTORY_SUPPORT_BIGGER_THAN_ALLOW_PRE_ORDER_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("EXTENDED_INVENTORY_SUPPORT_BIGGER_THAN_ALLOW_PRE_ORDER_IS_NOT_ENABLED" +
                        "", resourceCulture);
            }
        }
        
        public static string FAILED_INVOICE_REQUESTS {
            get {
                return ResourceManager.GetString("FAILED_INVOICE_REQUESTS", resourceCulture);
            }
        }
        
        public static string FAILED_TO_EMAIL_SERVICE_SUMMARY {
            get {
                return ResourceManager.GetString("FAILED_TO_EMAIL_SERVICE_SUMMARY", resourceCulture);
            }
        }
        
        public static string FAILED_TO_OBTAIN_COMPANY_DATABASE_FOR_COMPANY {
            get {
                return ResourceManager.GetString("FAILED_TO_OBTAIN_COMPANY_DATABASE_FOR_COMPANY", resourceCulture);
            }
        }
        
        public static string FAX {
            get {
                return ResourceManager.GetString("FAX", resourceCulture);
            }
        }
        
        public static string FAX_NUMBER {
            get {
                return ResourceManager.GetString("FAX_NUMBER", resourceCulture);
            }
        }
        
        public static string FAX_NUMBER_IS_INVALID_PLEASE_VERIFY_IT_AND_TRY_AGAIN {
            get {
                return ResourceManager.GetString("FAX_NUMBER_IS_INVALID_PLEASE_VERIFY_IT_AND_TRY_AGAIN", resourceCulture);
            }
        }
        
        public static string FAX_TEST {
            get {
                return ResourceManager.GetString("FAX_TEST", resourceCulture);
            }
        }
        
        public static string FAX_TEST_IS_NOT_AVAILABLE_TOOLTIP {
            get {
                return ResourceManager.GetString("FAX_TEST_IS_NOT_AVAILABLE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string FIELD_TRANSFER {
            get {
                return ResourceManager.GetString("FIELD_TRANSFER", resourceCulture);
            }
        }
        
        public static string FIELD_TRANSFER_FROM_YOUR_STOCK {
            get {
                return ResourceManager.GetString("FIELD_TRANSFER_FROM_YOUR_STOCK", resourceCulture);
            }
        }
        
        public static string FIELD_TRANSFER_LIST {
            get {
                return ResourceManager.GetString("FIELD_TRANSFER_LIST", resourceCulture);
            }
        }
        
        public static string FIELD_TRANSFER_TO_YOUR_STOCK {
            get {
                return ResourceManager.GetString("FIELD_TRANSFER_TO_YOUR_STOCK", resourceCulture);
            }
        }
        
        public static string FILE_IS_TOO_LARGE {
            get {
                return ResourceManager.GetString("FILE_IS_TOO_LARGE", resourceCulture);
            }
        }
        
        public static string FILE_NAME {
            get {
                return ResourceManager.GetString("FILE_NAME", resourceCulture);
            }
        }
        
        public static string FILL_GAP {
            get {
                return ResourceManager.GetString("FILL_GAP", resourceCulture);
            }
        }
        
        public static string FIND {
            get {
                return ResourceManager.GetString("FIND", resourceCulture);
            }
        }
        
        public static string FIND_BIN {
            get {
                return ResourceManager.GetString("FIND_BIN", resourceCulture);
            }
        }
        
        public static string FIND_CUSTOMER {
            get {
                return ResourceManager.GetString("FIND_CUSTOMER", resourceCulture);
            }
        }
        
        public static string FIND_EQUIPMENT {
            get {
                return ResourceManager.GetString("FIND_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string FIND_ITEM {
            get {
                return ResourceManager.GetString("FIND_ITEM", resourceCulture);
            }
        }
        
        public static string FOLLOWING_ISSUES_WARRANT_YOUR_ATTENTION {
            get {
                return ResourceManager.GetString("FOLLOWING_ISSUES_WARRANT_YOUR_ATTENTION", resourceCulture);
            }
        }
        
        public static string FORBIDDEN {
            get {
                return ResourceManager.GetString("FORBIDDEN", resourceCulture);
            }
        }
        
        public static string FORMAT {
            get {
                return ResourceManager.GetString("FORMAT", resourceCulture);
            }
        }
        
        public static string FOUND_MATCHCOUNT_FOR_ITEM_SITEM_CHECK_HISTORY_OF_VENDOR_MANUFACTURING_NUMBERS_FOR_A_CONFLICT {
            get {
                return ResourceManager.GetString("FOUND_MATCHCOUNT_FOR_ITEM_SITEM_CHECK_HISTORY_OF_VENDOR_MANUFACTURING_" +
                        "NUMBERS_FOR_A_CONFLICT", resourceCulture);
            }
        }
        
        public static string FOUND_ZERO_MATCHES_FOR_SITEM_THIS_ITEM_DOES_NOT_EXIST_IS_NOT_ACTIVE_OR_DOES_NOT_HAVE_A_SERVICE_CODE {
            get {
                return ResourceManager.GetString("FOUND_ZERO_MATCHES_FOR_SITEM_THIS_ITEM_DOES_NOT_EXIST_IS_NOT_ACTIVE_O" +
                        "R_DOES_NOT_HAVE_A_SERVICE_CODE", resourceCulture);
            }
        }
        
        public static string FROM {
            get {
                return ResourceManager.GetString("FROM", resourceCulture);
            }
        }
        
        public static string GAP {
            get {
                return ResourceManager.GetString("GAP", resourceCulture);
            }
        }
        
        public static string GAP_END {
            get {
                return ResourceManager.GetString("GAP_END", resourceCulture);
            }
        }
        
        public static string GAP_START {
            get {
                return ResourceManager.GetString("GAP_START", resourceCulture);
            }
        }
        
        public static string GAPS_MISSING_ENTRIES {
            get {
                return ResourceManager.GetString("GAPS_MISSING_ENTRIES", resourceCulture);
            }
        }
        
        public static string GO_TO_CALL {
            get {
                return ResourceManager.GetString("GO_TO_CALL", resourceCulture);
            }
        }
        
        public static string GROUPS {
            get {
                return ResourceManager.GetString("GROUPS", resourceCulture);
            }
        }
        
        public static string HELP {
            get {
                return ResourceManager.GetString("HELP", resourceCulture);
            }
        }
        
        public static string HIDE {
            get {
                return ResourceManager.GetString("HIDE", resourceCulture);
            }
        }
        
        public static string HIDE_ALL {
            get {
                return ResourceManager.GetString("HIDE_ALL", resourceCulture);
            }
        }
        
        public static string HIDE_TOP {
            get {
                return ResourceManager.GetString("HIDE_TOP", resourceCulture);
            }
        }
        
        public static string HISTORICAL {
            get {
                return ResourceManager.GetString("HISTORICAL", resourceCulture);
            }
        }
        
        public static string HOLDS {
            get {
                return ResourceManager.GetString("HOLDS", resourceCulture);
            }
        }
        
        public static string HOURS {
            get {
                return ResourceManager.GetString("HOURS", resourceCulture);
            }
        }
        
        public static string INCOMPATIBLE_STATUS {
            get {
                return ResourceManager.GetString("INCOMPATIBLE_STATUS", resourceCulture);
            }
        }
        
        public static string INCOMPLETE {
            get {
                return ResourceManager.GetString("INCOMPLETE", resourceCulture);
            }
        }
        
        public static string INCOMPLETE_CODE {
            get {
                return ResourceManager.GetString("INCOMPLETE_CODE", resourceCulture);
            }
        }
        
        public static string INCOMPLETE_REMARKS {
            get {
                return ResourceManager.GetString("INCOMPLETE_REMARKS", resourceCulture);
            }
        }
        
        public static string INCORRECT_LABOR_RECORD {
            get {
                return ResourceManager.GetString("INCORRECT_LABOR_RECORD", resourceCulture);
            }
        }
        
        public static string INITIALIZE_DATA {
            get {
                return ResourceManager.GetString("INITIALIZE_DATA", resourceCulture);
            }
        }
        
        public static string INPUT_ERROR {
            get {
                return ResourceManager.GetString("INPUT_ERROR", resourceCulture);
            }
        }
        
        public static string INSTALL_DATE {
            get {
                return ResourceManager.GetString("INSTALL_DATE", resourceCulture);
            }
        }
        
        public static string INSTALLED_LOCATION {
            get {
                return ResourceManager.GetString("INSTALLED_LOCATION", resourceCulture);
            }
        }
        
        public static string INSUFFICIENT_RIGHTS {
            get {
                return ResourceManager.GetString("INSUFFICIENT_RIGHTS", resourceCulture);
            }
        }
        
        public static string INTERNAL_SERVER_ERROR {
            get {
                return ResourceManager.GetString("INTERNAL_SERVER_ERROR", resourceCulture);
            }
        }
        
        public static string INTERRUPT_CODE {
            get {
                return ResourceManager.GetString("INTERRUPT_CODE", resourceCulture);
            }
        }
        
        public static string INTERRUPT_MINUTES_MUST_BE_GREATER_THAN_0 {
            get {
                return ResourceManager.GetString("INTERRUPT_MINUTES_MUST_BE_GREATER_THAN_0", resourceCulture);
            }
        }
        
        public static string INTERRUPTIONS {
            get {
                return ResourceManager.GetString("INTERRUPTIONS", resourceCulture);
            }
        }
        
        public static string INTERUPTIONS_EXCEED_TIME_BETWEEN_ARRIVAL_AND_DEPARTURE {
            get {
                return ResourceManager.GetString("INTERUPTIONS_EXCEED_TIME_BETWEEN_ARRIVAL_AND_DEPARTURE", resourceCulture);
            }
        }
        
        public static string INVALID_FILTER_INPUT_FOR_OPTS_STATUS {
            get {
                return ResourceManager.GetString("INVALID_FILTER_INPUT_FOR_OPTS_STATUS", resourceCulture);
            }
        }
        
        public static string INVALID_FILTER_INPUT_FOR_OPTS_TECH {
            get {
                return ResourceManager.GetString("INVALID_FILTER_INPUT_FOR_OPTS_TECH", resourceCulture);
            }
        }
        
        public static string INVALID_FILTER_INPUT_FOR_OPTS_TERRITORY {
            get {
                return ResourceManager.GetString("INVALID_FILTER_INPUT_FOR_OPTS_TERRITORY", resourceCulture);
            }
        }
        
        public static string INVALID_LICENSE_LEASE_STATE {
            get {
                return ResourceManager.GetString("INVALID_LICENSE_LEASE_STATE", resourceCulture);
            }
        }
        
        public static string INVALID_OPERATION {
            get {
                return ResourceManager.GetString("INVALID_OPERATION", resourceCulture);
            }
        }
        
        public static string INVALID_QUANTITY_HAS_BEEN_PROVIDED_PLEASE_PROVIDE_A_VALID_POSITIVE_QUANTITY {
            get {
                return ResourceManager.GetString("INVALID_QUANTITY_HAS_BEEN_PROVIDED_PLEASE_PROVIDE_A_VALID_POSITIVE_QU" +
                        "ANTITY", resourceCulture);
            }
        }
        
        public static string INVALID_STATE {
            get {
                return ResourceManager.GetString("INVALID_STATE", resourceCulture);
            }
        }
        
        public static string INVALID_TECHNICIAN_PARAMETERS_SUPPLIED_CANT_PERFORM_TRANSFER {
            get {
                return ResourceManager.GetString("INVALID_TECHNICIAN_PARAMETERS_SUPPLIED_CANT_PERFORM_TRANSFER", resourceCulture);
            }
        }
        
        public static string INVALID_VALUE {
            get {
                return ResourceManager.GetString("INVALID_VALUE", resourceCulture);
            }
        }
        
        public static string INVENTORY {
            get {
                return ResourceManager.GetString("INVENTORY", resourceCulture);
            }
        }
        
        public static string INVENTORY_MANAGEMENT {
            get {
                return ResourceManager.GetString("INVENTORY_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string INVENTORY_REQUEST {
            get {
                return ResourceManager.GetString("INVENTORY_REQUEST", resourceCulture);
            }
        }
        
        public static string INVOICE_INFO {
            get {
                return ResourceManager.GetString("INVOICE_INFO", resourceCulture);
            }
        }
        
        public static string INVOICE_REQUEST {
            get {
                return ResourceManager.GetString("INVOICE_REQUEST", resourceCulture);
            }
        }
        
        public static string INVOICE_REQUEST_INFO {
            get {
                return ResourceManager.GetString("INVOICE_REQUEST_INFO", resourceCulture);
            }
        }
        
        public static string INVOICE_REQUEST_METHOD {
            get {
                return ResourceManager.GetString("INVOICE_REQUEST_METHOD", resourceCulture);
            }
        }
        
        public static string INVOICED {
            get {
                return ResourceManager.GetString("INVOICED", resourceCulture);
            }
        }
        
        public static string IP_ADDRESS {
            get {
                return ResourceManager.GetString("IP_ADDRESS", resourceCulture);
            }
        }
        
        public static string IP_ADDRESS_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("IP_ADDRESS_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string IS_CURRENTLY_REQUIRED_PLEASE_SUPPLY_A_VALUE_FOR_THIS_FIELD {
            get {
                return ResourceManager.GetString("IS_CURRENTLY_REQUIRED_PLEASE_SUPPLY_A_VALUE_FOR_THIS_FIELD", resourceCulture);
            }
        }
        
        public static string IS_LIMITED_TO_CHARACTERS_PLEASE_SHORTEN_THIS_FIELD_BY {
            get {
                return ResourceManager.GetString("IS_LIMITED_TO_CHARACTERS_PLEASE_SHORTEN_THIS_FIELD_BY", resourceCulture);
            }
        }
        
        public static string IS_REQUIRED_AND_WAS_NOT_PROVIDED {
            get {
                return ResourceManager.GetString("IS_REQUIRED_AND_WAS_NOT_PROVIDED", resourceCulture);
            }
        }
        
        public static string ITEM {
            get {
                return ResourceManager.GetString("ITEM", resourceCulture);
            }
        }
        
        public static string ITEM__IS_NOT_AVAILABLE_TO_TRANSFER {
            get {
                return ResourceManager.GetString("ITEM__IS_NOT_AVAILABLE_TO_TRANSFER", resourceCulture);
            }
        }
        
        public static string ITEM_DESCRIPTION {
            get {
                return ResourceManager.GetString("ITEM_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string ITEM_INFO {
            get {
                return ResourceManager.GetString("ITEM_INFO", resourceCulture);
            }
        }
        
        public static string ITEM_IS_NOT_IN_YOUR_STOCK {
            get {
                return ResourceManager.GetString("ITEM_IS_NOT_IN_YOUR_STOCK", resourceCulture);
            }
        }
        
        public static string ITEM_IS_NOT_SERIALIZED_CANT_CHANGE_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("ITEM_IS_NOT_SERIALIZED_CANT_CHANGE_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        public static string ITEM_IS_REQUIRED {
            get {
                return ResourceManager.GetString("ITEM_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string ITEM_IS_SERIALIZED {
            get {
                return ResourceManager.GetString("ITEM_IS_SERIALIZED", resourceCulture);
            }
        }
        
        public static string ITEM_IS_SERIALIZED_AND_NO_SERIAL_NUMBER_HAS_BEEN_PROVIDED_PLEASE_PROVIDE_A_SERIAL_NUMBER {
            get {
                return ResourceManager.GetString("ITEM_IS_SERIALIZED_AND_NO_SERIAL_NUMBER_HAS_BEEN_PROVIDED_PLEASE_PROV" +
                        "IDE_A_SERIAL_NUMBER", resourceCulture);
            }
        }
        
        public static string ITEM_LOOKUP {
            get {
                return ResourceManager.GetString("ITEM_LOOKUP", resourceCulture);
            }
        }
        
        public static string ITEM_NOT_FOUND {
            get {
                return ResourceManager.GetString("ITEM_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string ITEM_SITEM_COULD_NOT_BE_IDENTIFIED {
            get {
                return ResourceManager.GetString("ITEM_SITEM_COULD_NOT_BE_IDENTIFIED", resourceCulture);
            }
        }
        
        public static string ITEM_SITEM_IS_A_NONINVENTORY_ITEM_PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_SUPPORT_NONINVENOTRY_ITEMS {
            get {
                return ResourceManager.GetString("ITEM_SITEM_IS_A_NONINVENTORY_ITEM_PRODUCT_IS_NOT_CURRENTLY_CONFIGURED" +
                        "_TO_SUPPORT_NONINVENOTRY_ITEMS", resourceCulture);
            }
        }
        
        public static string ITEM_SITEM_IS_AN_EXPENSE_ITEM_PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_SUPPORT_ADDING_EXPENSE_ITEMS {
            get {
                return ResourceManager.GetString("ITEM_SITEM_IS_AN_EXPENSE_ITEM_PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_" +
                        "SUPPORT_ADDING_EXPENSE_ITEMS", resourceCulture);
            }
        }
        
        public static string ITEM_SPECIFIED_IS_NOT_VALID {
            get {
                return ResourceManager.GetString("ITEM_SPECIFIED_IS_NOT_VALID", resourceCulture);
            }
        }
        
        public static string ITEM_SPECIFIED_NOT_FOUND_NO_ITEM_INFO_IS_KNOWN {
            get {
                return ResourceManager.GetString("ITEM_SPECIFIED_NOT_FOUND_NO_ITEM_INFO_IS_KNOWN", resourceCulture);
            }
        }
        
        public static string ITEMS {
            get {
                return ResourceManager.GetString("ITEMS", resourceCulture);
            }
        }
        
        public static string ITEMS_BADSYNCDATA {
            get {
                return ResourceManager.GetString("ITEMS_BADSYNCDATA", resourceCulture);
            }
        }
        
        public static string ITEMS_NEEDED {
            get {
                return ResourceManager.GetString("ITEMS_NEEDED", resourceCulture);
            }
        }
        
        public static string LABOR {
            get {
                return ResourceManager.GetString("LABOR", resourceCulture);
            }
        }
        
        public static string LABOR_EDIT {
            get {
                return ResourceManager.GetString("LABOR_EDIT", resourceCulture);
            }
        }
        
        public static string LABOR_ID_IS_REQUIRED_FOR_UPDATE_AND_WAS_NOT_SUPPLIED {
            get {
                return ResourceManager.GetString("LABOR_ID_IS_REQUIRED_FOR_UPDATE_AND_WAS_NOT_SUPPLIED", resourceCulture);
            }
        }
        
        public static string LABOR_INTERRUPTIONS_CANNOT_BE_ADDED_UNTIL_CALL_IS_ARRIVED {
            get {
                return ResourceManager.GetString("LABOR_INTERRUPTIONS_CANNOT_BE_ADDED_UNTIL_CALL_IS_ARRIVED", resourceCulture);
            }
        }
        
        public static string LABOR_NOTES_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("LABOR_NOTES_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string LABOR_RECORDS {
            get {
                return ResourceManager.GetString("LABOR_RECORDS", resourceCulture);
            }
        }
        
        public static string LABOR_REMARKS_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("LABOR_REMARKS_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string LAST_30_DAYS {
            get {
                return ResourceManager.GetString("LAST_30_DAYS", resourceCulture);
            }
        }
        
        public static string LAST_7_DAYS {
            get {
                return ResourceManager.GetString("LAST_7_DAYS", resourceCulture);
            }
        }
        
        public static string LAST_DATE {
            get {
                return ResourceManager.GetString("LAST_DATE", resourceCulture);
            }
        }
        
        public static string LAST_DISPLAY {
            get {
                return ResourceManager.GetString("LAST_DISPLAY", resourceCulture);
            }
        }
        
        public static string LAST_PM {
            get {
                return ResourceManager.GetString("LAST_PM", resourceCulture);
            }
        }
        
        public static string LAST_READING {
            get {
                return ResourceManager.GetString("LAST_READING", resourceCulture);
            }
        }
        
        public static string LAST_REFRESHED {
            get {
                return ResourceManager.GetString("LAST_REFRESHED", resourceCulture);
            }
        }
        
        public static string LAST_UPDATE {
            get {
                return ResourceManager.GetString("LAST_UPDATE", resourceCulture);
            }
        }
        
        public static string LAST_USED {
            get {
                return ResourceManager.GetString("LAST_USED", resourceCulture);
            }
        }
        
        public static string LICENSE_KEY_COULD_NOT_BE_LOADED {
            get {
                return ResourceManager.GetString("LICENSE_KEY_COULD_NOT_BE_LOADED", resourceCulture);
            }
        }
        
        public static string LINKED_EQUIPMENT {
            get {
                return ResourceManager.GetString("LINKED_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string LOAD_PREVIOUS {
            get {
                return ResourceManager.GetString("LOAD_PREVIOUS", resourceCulture);
            }
        }
        
        public static string LOADING_APPLICATION_DATA {
            get {
                return ResourceManager.GetString("LOADING_APPLICATION_DATA", resourceCulture);
            }
        }
        
        public static string LOCATION {
            get {
                return ResourceManager.GetString("LOCATION", resourceCulture);
            }
        }
        
        public static string LOCATION_NUMBER {
            get {
                return ResourceManager.GetString("LOCATION_NUMBER", resourceCulture);
            }
        }
        
        public static string LOCATION_REMARKS {
            get {
                return ResourceManager.GetString("LOCATION_REMARKS", resourceCulture);
            }
        }
        
        public static string LOGIN {
            get {
                return ResourceManager.GetString("LOGIN", resourceCulture);
            }
        }
        
        public static string LOGOUT {
            get {
                return ResourceManager.GetString("LOGOUT", resourceCulture);
            }
        }
        
        public static string LONG {
            get {
                return ResourceManager.GetString("LONG", resourceCulture);
            }
        }
        
        public static string MAC_ADDRESS {
            get {
                return ResourceManager.GetString("MAC_ADDRESS", resourceCulture);
            }
        }
        
        public static string MAC_ADDRESS_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("MAC_ADDRESS_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string MAKE {
            get {
                return ResourceManager.GetString("MAKE", resourceCulture);
            }
        }
        
        public static string MAKE_MODEL {
            get {
                return ResourceManager.GetString("MAKE_MODEL", resourceCulture);
            }
        }
        
        public static string MAKE_NOTES {
            get {
                return ResourceManager.GetString("MAKE_NOTES", resourceCulture);
            }
        }
        
        public static string MANAGE_INVENTORY {
            get {
                return ResourceManager.GetString("MANAGE_INVENTORY", resourceCulture);
            }
        }
        
        public static string MANAGEMENT_TEAM {
            get {
                return ResourceManager.GetString("MANAGEMENT_TEAM", resourceCulture);
            }
        }
        
        public static string MANUAL_ENTRY {
            get {
                return ResourceManager.GetString("MANUAL_ENTRY", resourceCulture);
            }
        }
        
        public static string MAP {
            get {
                return ResourceManager.GetString("MAP", resourceCulture);
            }
        }
        
        public static string MATERIAL {
            get {
                return ResourceManager.GetString("MATERIAL", resourceCulture);
            }
        }
        
        public static string MATERIAL_CANNOT_BE_MARKED_AS_NEEDED_IF_A_SERIAL_NUMBER_IS_ALLOCATED {
            get {
                return ResourceManager.GetString("MATERIAL_CANNOT_BE_MARKED_AS_NEEDED_IF_A_SERIAL_NUMBER_IS_ALLOCATED", resourceCulture);
            }
        }
        
        public static string MATERIAL_DOES_NOT_EXIST_ON_CALL {
            get {
                return ResourceManager.GetString("MATERIAL_DOES_NOT_EXIST_ON_CALL", resourceCulture);
            }
        }
        
        public static string MATERIALS {
            get {
                return ResourceManager.GetString("MATERIALS", resourceCulture);
            }
        }
        
        public static string MATERIALS_PRESENT {
            get {
                return ResourceManager.GetString("MATERIALS_PRESENT", resourceCulture);
            }
        }
        
        public static string MAX_LENGTH_EXCEEDED {
            get {
                return ResourceManager.GetString("MAX_LENGTH_EXCEEDED", resourceCulture);
            }
        }
        
        public static string MAXIMUM_GAP_LENGTH {
            get {
                return ResourceManager.GetString("MAXIMUM_GAP_LENGTH", resourceCulture);
            }
        }
        
        public static string MAXIMUM_HOURS {
            get {
                return ResourceManager.GetString("MAXIMUM_HOURS", resourceCulture);
            }
        }
        
        public static string MENU_ATTACHMENTS {
            get {
                return ResourceManager.GetString("MENU_ATTACHMENTS", resourceCulture);
            }
        }
        
        public static string MENU_CALL_HISTORY {
            get {
                return ResourceManager.GetString("MENU_CALL_HISTORY", resourceCulture);
            }
        }
        
        public static string MENU_CALLS {
            get {
                return ResourceManager.GetString("MENU_CALLS", resourceCulture);
            }
        }
        
        public static string MENU_CHANGE_PASSWORD {
            get {
                return ResourceManager.GetString("MENU_CHANGE_PASSWORD", resourceCulture);
            }
        }
        
        public static string MENU_CLOSE_CALL {
            get {
                return ResourceManager.GetString("MENU_CLOSE_CALL", resourceCulture);
            }
        }
        
        public static string MENU_EXCHANGE_EQUIPMENT {
            get {
                return ResourceManager.GetString("MENU_EXCHANGE_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string MENU_HOLDS {
            get {
                return ResourceManager.GetString("MENU_HOLDS", resourceCulture);
            }
        }
        
        public static string MENU_ITEMS {
            get {
                return ResourceManager.GetString("MENU_ITEMS", resourceCulture);
            }
        }
        
        public static string MENU_LABORS {
            get {
                return ResourceManager.GetString("MENU_LABORS", resourceCulture);
            }
        }
        
        public static string MENU_METERS {
            get {
                return ResourceManager.GetString("MENU_METERS", resourceCulture);
            }
        }
        
        public static string MENU_MISCELLANEOUS {
            get {
                return ResourceManager.GetString("MENU_MISCELLANEOUS", resourceCulture);
            }
        }
        
        public static string MENU_NOTES {
            get {
                return ResourceManager.GetString("MENU_NOTES", resourceCulture);
            }
        }
        
        public static string MENU_PROBLEMS_REPAIRS {
            get {
                return ResourceManager.GetString("MENU_PROBLEMS_REPAIRS", resourceCulture);
            }
        }
        
        public static string MENU_SEARCH {
            get {
                return ResourceManager.GetString("MENU_SEARCH", resourceCulture);
            }
        }
        
        public static string MENU_SUMMARY {
            get {
                return ResourceManager.GetString("MENU_SUMMARY", resourceCulture);
            }
        }
        
        public static string METER {
            get {
                return ResourceManager.GetString("METER", resourceCulture);
            }
        }
        
        public static string METER_READING {
            get {
                return ResourceManager.GetString("METER_READING", resourceCulture);
            }
        }
        
        public static string METER_READINGS {
            get {
                return ResourceManager.GetString("METER_READINGS", resourceCulture);
            }
        }
        
        public static string METER_TYPE {
            get {
                return ResourceManager.GetString("METER_TYPE", resourceCulture);
            }
        }
        
        public static string METERS {
            get {
                return ResourceManager.GetString("METERS", resourceCulture);
            }
        }
        
        public static string METHOD {
            get {
                return ResourceManager.GetString("METHOD", resourceCulture);
            }
        }
        
        public static string MILEAGE {
            get {
                return ResourceManager.GetString("MILEAGE", resourceCulture);
            }
        }
        
        public static string MINIMUM_ALLOWED {
            get {
                return ResourceManager.GetString("MINIMUM_ALLOWED", resourceCulture);
            }
        }
        
        public static string MINUTES {
            get {
                return ResourceManager.GetString("MINUTES", resourceCulture);
            }
        }
        
        public static string MISC_CHARGE {
            get {
                return ResourceManager.GetString("MISC_CHARGE", resourceCulture);
            }
        }
        
        public static string MISCELLANEOUS {
            get {
                return ResourceManager.GetString("MISCELLANEOUS", resourceCulture);
            }
        }
        
        public static string MISSING_ENTRY {
            get {
                return ResourceManager.GetString("MISSING_ENTRY", resourceCulture);
            }
        }
        
        public static string MODEL {
            get {
                return ResourceManager.GetString("MODEL", resourceCulture);
            }
        }
        
        public static string MODEL_NOTES {
            get {
                return ResourceManager.GetString("MODEL_NOTES", resourceCulture);
            }
        }
        
        public static string MONTHLY_AVERAGES {
            get {
                return ResourceManager.GetString("MONTHLY_AVERAGES", resourceCulture);
            }
        }
        
        public static string MORE_HISTORY {
            get {
                return ResourceManager.GetString("MORE_HISTORY", resourceCulture);
            }
        }
        
        public static string MY_GROUPS {
            get {
                return ResourceManager.GetString("MY_GROUPS", resourceCulture);
            }
        }
        
        public static string MY_RELATED_GROUPS {
            get {
                return ResourceManager.GetString("MY_RELATED_GROUPS", resourceCulture);
            }
        }
        
        public static string MY_TERRITORY {
            get {
                return ResourceManager.GetString("MY_TERRITORY", resourceCulture);
            }
        }
        
        public static string NA_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("NA_NOT_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NAME {
            get {
                return ResourceManager.GetString("NAME", resourceCulture);
            }
        }
        
        public static string NAME_MUST_BE_PROVIDED {
            get {
                return ResourceManager.GetString("NAME_MUST_BE_PROVIDED", resourceCulture);
            }
        }
        
        public static string NAMECOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("NAMECOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        public static string NEEDED {
            get {
                return ResourceManager.GetString("NEEDED", resourceCulture);
            }
        }
        
        public static string NEEDED_ITEMS {
            get {
                return ResourceManager.GetString("NEEDED_ITEMS", resourceCulture);
            }
        }
        
        public static string NEEDED_ITEMS_MUST_BE_SPECIFIED_TO_INCOMPLETE_CALL_FOR_PARTS {
            get {
                return ResourceManager.GetString("NEEDED_ITEMS_MUST_BE_SPECIFIED_TO_INCOMPLETE_CALL_FOR_PARTS", resourceCulture);
            }
        }
        
        public static string NEW_PASSWORD {
            get {
                return ResourceManager.GetString("NEW_PASSWORD", resourceCulture);
            }
        }
        
        public static string NEW_TECHNICIAN {
            get {
                return ResourceManager.GetString("NEW_TECHNICIAN", resourceCulture);
            }
        }
        
        public static string NEXT {
            get {
                return ResourceManager.GetString("NEXT", resourceCulture);
            }
        }
        
        public static string NEXT_PM {
            get {
                return ResourceManager.GetString("NEXT_PM", resourceCulture);
            }
        }
        
        public static string NEXT_X {
            get {
                return ResourceManager.GetString("NEXT_X", resourceCulture);
            }
        }
        
        public static string NO {
            get {
                return ResourceManager.GetString("NO", resourceCulture);
            }
        }
        
        public static string NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_ITEM_RECORD_REFERENCES {
            get {
                return ResourceManager.GetString("NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_I" +
                        "TEM_RECORD_REFERENCES", resourceCulture);
            }
        }
        
        public static string NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_LABOR_RECORD_REFERENCES {
            get {
                return ResourceManager.GetString("NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_L" +
                        "ABOR_RECORD_REFERENCES", resourceCulture);
            }
        }
        
        public static string NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_METER_RECORD_REFERENCES {
            get {
                return ResourceManager.GetString("NO_CALL_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_DETERMINE_WHICH_CALL_THE_M" +
                        "ETER_RECORD_REFERENCES", resourceCulture);
            }
        }
        
        public static string NO_CALLS_EXIST_IN_CACHE {
            get {
                return ResourceManager.GetString("NO_CALLS_EXIST_IN_CACHE", resourceCulture);
            }
        }
        
        public static string NO_CALLS_FOUND {
            get {
                return ResourceManager.GetString("NO_CALLS_FOUND", resourceCulture);
            }
        }
        
        public static string NO_CUSTOMER_ID_SET {
            get {
                return ResourceManager.GetString("NO_CUSTOMER_ID_SET", resourceCulture);
            }
        }
        
        public static string NO_DATA_EXISTS_IN_CACHE {
            get {
                return ResourceManager.GetString("NO_DATA_EXISTS_IN_CACHE", resourceCulture);
            }
        }
        
        public static string NO_EQUIPMENT_ITEM_SELECTED {
            get {
                return ResourceManager.GetString("NO_EQUIPMENT_ITEM_SELECTED", resourceCulture);
            }
        }
        
        public static string NO_FAILED_INVOICE_REQUESTS {
            get {
                return ResourceManager.GetString("NO_FAILED_INVOICE_REQUESTS", resourceCulture);
            }
        }
        
        public static string NO_FAX_SPECIFIED_FAX_TYPE_IS_REQUIRED {
            get {
                return ResourceManager.GetString("NO_FAX_SPECIFIED_FAX_TYPE_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string NO_FILE_WAS_SPECIFIED {
            get {
                return ResourceManager.GetString("NO_FILE_WAS_SPECIFIED", resourceCulture);
            }
        }
        
        public static string NO_ITEM_SPECIFIED_ITEM_IS_REQUIRED_TO_PROCEED {
            get {
                return ResourceManager.GetString("NO_ITEM_SPECIFIED_ITEM_IS_REQUIRED_TO_PROCEED", resourceCulture);
            }
        }
        
        public static string NO_LABOR_RECORDS_FOR_CALL {
            get {
                return ResourceManager.GetString("NO_LABOR_RECORDS_FOR_CALL", resourceCulture);
            }
        }
        
        public static string NO_LABORS_FOUND_FOR_TECH {
            get {
                return ResourceManager.GetString("NO_LABORS_FOUND_FOR_TECH", resourceCulture);
            }
        }
        
        public static string NO_LOCATION_SELECTED {
            get {
                return ResourceManager.GetString("NO_LOCATION_SELECTED", resourceCulture);
            }
        }
        
        public static string NO_MATCHING_ITEMS {
            get {
                return ResourceManager.GetString("NO_MATCHING_ITEMS", resourceCulture);
            }
        }
        
        public static string NO_PENDING_INVOICE_REQUESTS {
            get {
                return ResourceManager.GetString("NO_PENDING_INVOICE_REQUESTS", resourceCulture);
            }
        }
        
        public static string NO_PROBLEMS_RECORDED_FOR_CALL {
            get {
                return ResourceManager.GetString("NO_PROBLEMS_RECORDED_FOR_CALL", resourceCulture);
            }
        }
        
        public static string NO_REPAIRS_RECORDED_FOR_CALL {
            get {
                return ResourceManager.GetString("NO_REPAIRS_RECORDED_FOR_CALL", resourceCulture);
            }
        }
        
        public static string NO_SUCCESSFUL_INVOICE_REQUESTS {
            get {
                return ResourceManager.GetString("NO_SUCCESSFUL_INVOICE_REQUESTS", resourceCulture);
            }
        }
        
        public static string NO_TABLE_NAME_WAS_SUPPLIED {
            get {
                return ResourceManager.GetString("NO_TABLE_NAME_WAS_SUPPLIED", resourceCulture);
            }
        }
        
        public static string NO_TECHNICIAN_ID_SET {
            get {
                return ResourceManager.GetString("NO_TECHNICIAN_ID_SET", resourceCulture);
            }
        }
        
        public static string NO_TECHNICIAN_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_CONTINUE_SAVING_LABOR {
            get {
                return ResourceManager.GetString("NO_TECHNICIAN_ID_WAS_SPECIFIED_THE_SYSTEM_CANNOT_CONTINUE_SAVING_LABO" +
                        "R", resourceCulture);
            }
        }
        
        public static string NO_TECHNICIAN_SPECIFICED_TECHNICIAN_IS_REQUIRED {
            get {
                return ResourceManager.GetString("NO_TECHNICIAN_SPECIFICED_TECHNICIAN_IS_REQUIRED", resourceCulture);
            }
        }
        
        public static string NO_TECHNICIANID_SET {
            get {
                return ResourceManager.GetString("NO_TECHNICIANID_SET", resourceCulture);
            }
        }
        
        public static string NO_TIME_ENTRY_AVAILABLE {
            get {
                return ResourceManager.GetString("NO_TIME_ENTRY_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NO_TRANSFERS {
            get {
                return ResourceManager.GetString("NO_TRANSFERS", resourceCulture);
            }
        }
        
        public static string NO_USER_ID_WAS_SPECIFIED {
            get {
                return ResourceManager.GetString("NO_USER_ID_WAS_SPECIFIED", resourceCulture);
            }
        }
        
        public static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        public static string NOT_ALL_ITEMS_ARE_MARKED_USED_ON_THIS_CALL_YOU_MUST_HAVE_ONLY_USED_PARTS_SPECIFIED_TO_CLOSE_A_CALL {
            get {
                return ResourceManager.GetString("NOT_ALL_ITEMS_ARE_MARKED_USED_ON_THIS_CALL_YOU_MUST_HAVE_ONLY_USED_PA" +
                        "RTS_SPECIFIED_TO_CLOSE_A_CALL", resourceCulture);
            }
        }
        
        public static string NOT_ALL_RECORDS_ON_THIS_CALL_ARE_COMPLETELY_FILLED_OUT {
            get {
                return ResourceManager.GetString("NOT_ALL_RECORDS_ON_THIS_CALL_ARE_COMPLETELY_FILLED_OUT", resourceCulture);
            }
        }
        
        public static string NOT_ALL_REQUIRED_FIELDS_WERE_SUPPLIED_TRY_AGAIN {
            get {
                return ResourceManager.GetString("NOT_ALL_REQUIRED_FIELDS_WERE_SUPPLIED_TRY_AGAIN", resourceCulture);
            }
        }
        
        public static string NOT_ALL_REQUIRED_METER_READINGS_HAVE_BEEN_SUPPLIED {
            get {
                return ResourceManager.GetString("NOT_ALL_REQUIRED_METER_READINGS_HAVE_BEEN_SUPPLIED", resourceCulture);
            }
        }
        
        public static string NOT_ASSIGNED_TO_CALL {
            get {
                return ResourceManager.GetString("NOT_ASSIGNED_TO_CALL", resourceCulture);
            }
        }
        
        public static string NOT_CURRENTLY_DISPATCHED_TO_SELECTED_CALL {
            get {
                return ResourceManager.GetString("NOT_CURRENTLY_DISPATCHED_TO_SELECTED_CALL", resourceCulture);
            }
        }
        
        public static string NOT_DISPATCHED {
            get {
                return ResourceManager.GetString("NOT_DISPATCHED", resourceCulture);
            }
        }
        
        public static string NOT_DISPATCHED_TO_A_CALL {
            get {
                return ResourceManager.GetString("NOT_DISPATCHED_TO_A_CALL", resourceCulture);
            }
        }
        
        public static string NOT_EDITABLE {
            get {
                return ResourceManager.GetString("NOT_EDITABLE", resourceCulture);
            }
        }
        
        public static string NOT_FOUND {
            get {
                return ResourceManager.GetString("NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NOT_SET {
            get {
                return ResourceManager.GetString("NOT_SET", resourceCulture);
            }
        }
        
        public static string NOTE {
            get {
                return ResourceManager.GetString("NOTE", resourceCulture);
            }
        }
        
        public static string NOTE_COUNT {
            get {
                return ResourceManager.GetString("NOTE_COUNT", resourceCulture);
            }
        }
        
        public static string NOTE_COUNT_SINGLE {
            get {
                return ResourceManager.GetString("NOTE_COUNT_SINGLE", resourceCulture);
            }
        }
        
        public static string NOTE_TYPE {
            get {
                return ResourceManager.GetString("NOTE_TYPE", resourceCulture);
            }
        }
        
        public static string NOTES {
            get {
                return ResourceManager.GetString("NOTES", resourceCulture);
            }
        }
        
        public static string NOTES_CANNOT_BE_EMPTY {
            get {
                return ResourceManager.GetString("NOTES_CANNOT_BE_EMPTY", resourceCulture);
            }
        }
        
        public static string NUMBER {
            get {
                return ResourceManager.GetString("NUMBER", resourceCulture);
            }
        }
        
        public static string NUMERIC_FIELDS_MUST_CONTAIN_ONLY_NUMERIC_VALUES_CHECK {
            get {
                return ResourceManager.GetString("NUMERIC_FIELDS_MUST_CONTAIN_ONLY_NUMERIC_VALUES_CHECK", resourceCulture);
            }
        }
        
        public static string ODOMETER {
            get {
                return ResourceManager.GetString("ODOMETER", resourceCulture);
            }
        }
        
        public static string ODOMETER_CONTAIN_ONLY_DIGITS {
            get {
                return ResourceManager.GetString("ODOMETER_CONTAIN_ONLY_DIGITS", resourceCulture);
            }
        }
        
        public static string ODOMETER_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("ODOMETER_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }
        
        public static string ODOMETER_MUST_BE_LESS_THAN_MAX {
            get {
                return ResourceManager.GetString("ODOMETER_MUST_BE_LESS_THAN_MAX", resourceCulture);
            }
        }
        
        public static string ODOMETER_READINGS_ARE_NOT_IN_SEQUENCE_RT_DOES_NOT_SUPPORT_ROLLOVERS {
            get {
                return ResourceManager.GetString("ODOMETER_READINGS_ARE_NOT_IN_SEQUENCE_RT_DOES_NOT_SUPPORT_ROLLOVERS", resourceCulture);
            }
        }
        
        public static string ODOMETER_REQUIRED {
            get {
                return ResourceManager.GetString("ODOMETER_REQUIRED", resourceCulture);
            }
        }
        
        public static string ODOMETERS_CANNOT_BE_MODIFIED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("ODOMETERS_CANNOT_BE_MODIFIED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string OFFICE_CLOSE {
            get {
                return ResourceManager.GetString("OFFICE_CLOSE", resourceCulture);
            }
        }
        
        public static string OFFICE_OPEN {
            get {
                return ResourceManager.GetString("OFFICE_OPEN", resourceCulture);
            }
        }
        
        public static string OFFLINE {
            get {
                return ResourceManager.GetString("OFFLINE", resourceCulture);
            }
        }
        
        public static string OFFLINE_DATA_CAN_ONLY_BE_SEARCHED_WITH_THE {
            get {
                return ResourceManager.GetString("OFFLINE_DATA_CAN_ONLY_BE_SEARCHED_WITH_THE", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string OK_TO_INVOICE {
            get {
                return ResourceManager.GetString("OK_TO_INVOICE", resourceCulture);
            }
        }
        
        public static string OLD_PASSWORD {
            get {
                return ResourceManager.GetString("OLD_PASSWORD", resourceCulture);
            }
        }
        
        public static string OLD_PASSWORD_AND_NEW_PASSWORD_MUST_BE_DIFFERENT {
            get {
                return ResourceManager.GetString("OLD_PASSWORD_AND_NEW_PASSWORD_MUST_BE_DIFFERENT", resourceCulture);
            }
        }
        
        public static string ON_HOLD {
            get {
                return ResourceManager.GetString("ON_HOLD", resourceCulture);
            }
        }
        
        public static string ON_HOLD_CODE {
            get {
                return ResourceManager.GetString("ON_HOLD_CODE", resourceCulture);
            }
        }
        
        public static string ONE_MISSING_ENTRY {
            get {
                return ResourceManager.GetString("ONE_MISSING_ENTRY", resourceCulture);
            }
        }
        
        public static string ONE_UNRESOLVED_CONFLICT {
            get {
                return ResourceManager.GetString("ONE_UNRESOLVED_CONFLICT", resourceCulture);
            }
        }
        
        public static string ONLY_AT_SELECTED_LOCATION {
            get {
                return ResourceManager.GetString("ONLY_AT_SELECTED_LOCATION", resourceCulture);
            }
        }
        
        public static string ONLY_COMPLETE_EQUIPMENT_SWAPS_ARE_ALLOWED_ONE_OR_MORE_DETAILS_ARE_NOT_IN_A_COMPLETED_STATE {
            get {
                return ResourceManager.GetString("ONLY_COMPLETE_EQUIPMENT_SWAPS_ARE_ALLOWED_ONE_OR_MORE_DETAILS_ARE_NO" +
                        "T_IN_A_COMPLETED_STATE", resourceCulture);
            }
        }
        
        public static string ONLY_HOST {
            get {
                return ResourceManager.GetString("ONLY_HOST", resourceCulture);
            }
        }
        
        public static string ONLY_ON_CONTRACT {
            get {
                return ResourceManager.GetString("ONLY_ON_CONTRACT", resourceCulture);
            }
        }
        
        public static string ONLY_PRIMARY_TECH_CAN_RELEASE_HOLDS {
            get {
                return ResourceManager.GetString("ONLY_PRIMARY_TECH_CAN_RELEASE_HOLDS", resourceCulture);
            }
        }
        
        public static string ONLY_PRIMARY_TECH_CAN_SET_HOLDS {
            get {
                return ResourceManager.GetString("ONLY_PRIMARY_TECH_CAN_SET_HOLDS", resourceCulture);
            }
        }
        
        public static string ONLY_PRIMARY_TECH_OR_ASSISTANT_BEING_REMOVED_CAN_PERFORM_ACTION {
            get {
                return ResourceManager.GetString("ONLY_PRIMARY_TECH_OR_ASSISTANT_BEING_REMOVED_CAN_PERFORM_ACTION", resourceCulture);
            }
        }
        
        public static string ONLY_THE_CURRENT_DISPATCHED_LABOR_RECORD_CAN_BE_ARRIVED {
            get {
                return ResourceManager.GetString("ONLY_THE_CURRENT_DISPATCHED_LABOR_RECORD_CAN_BE_ARRIVED", resourceCulture);
            }
        }
        
        public static string ONLY_THE_CURRENT_DISPATCHED_LABOR_RECORD_CAN_BE_DEPARTED {
            get {
                return ResourceManager.GetString("ONLY_THE_CURRENT_DISPATCHED_LABOR_RECORD_CAN_BE_DEPARTED", resourceCulture);
            }
        }
        
        public static string OPEN {
            get {
                return ResourceManager.GetString("OPEN", resourceCulture);
            }
        }
        
        public static string OPEN_SOURCE_LICENSES {
            get {
                return ResourceManager.GetString("OPEN_SOURCE_LICENSES", resourceCulture);
            }
        }
        
        public static string ORDER {
            get {
                return ResourceManager.GetString("ORDER", resourceCulture);
            }
        }
        
        public static string OTHER {
            get {
                return ResourceManager.GetString("OTHER", resourceCulture);
            }
        }
        
        public static string OTHER_TECHNICIANS {
            get {
                return ResourceManager.GetString("OTHER_TECHNICIANS", resourceCulture);
            }
        }
        
        public static string OUT_OF_SEQUENCE {
            get {
                return ResourceManager.GetString("OUT_OF_SEQUENCE", resourceCulture);
            }
        }
        
        public static string OVER_ALLOCATION {
            get {
                return ResourceManager.GetString("OVER_ALLOCATION", resourceCulture);
            }
        }
        
        public static string OVERTIME_HOURS {
            get {
                return ResourceManager.GetString("OVERTIME_HOURS", resourceCulture);
            }
        }
        
        public static string PAID {
            get {
                return ResourceManager.GetString("PAID", resourceCulture);
            }
        }
        
        public static string PAID_HOURS {
            get {
                return ResourceManager.GetString("PAID_HOURS", resourceCulture);
            }
        }
        
        public static string PART {
            get {
                return ResourceManager.GetString("PART", resourceCulture);
            }
        }
        
        public static string PART_TRANSFER_REQUESTS {
            get {
                return ResourceManager.GetString("PART_TRANSFER_REQUESTS", resourceCulture);
            }
        }
        
        public static string PASSWORD {
            get {
                return ResourceManager.GetString("PASSWORD", resourceCulture);
            }
        }
        
        public static string PASSWORD_SUCCESSFULLY_CHANGED {
            get {
                return ResourceManager.GetString("PASSWORD_SUCCESSFULLY_CHANGED", resourceCulture);
            }
        }
        
        public static string PAY_PERIOD {
            get {
                return ResourceManager.GetString("PAY_PERIOD", resourceCulture);
            }
        }
        
        public static string PAY_PERIOD_DAY_OUT_OF_VALID_RANGE {
            get {
                return ResourceManager.GetString("PAY_PERIOD_DAY_OUT_OF_VALID_RANGE", resourceCulture);
            }
        }
        
        public static string PAY_PERIODS {
            get {
                return ResourceManager.GetString("PAY_PERIODS", resourceCulture);
            }
        }
        
        public static string PENDING {
            get {
                return ResourceManager.GetString("PENDING", resourceCulture);
            }
        }
        
        public static string PENDING_INVOICE_REQUESTS {
            get {
                return ResourceManager.GetString("PENDING_INVOICE_REQUESTS", resourceCulture);
            }
        }
        
        public static string PHONE {
            get {
                return ResourceManager.GetString("PHONE", resourceCulture);
            }
        }
        
        public static string PICK_UP {
            get {
                return ResourceManager.GetString("PICK_UP", resourceCulture);
            }
        }
        
        public static string PKCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("PKCOLUMNNAME_PROPERTY_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        public static string PLEASE_ENTER_A_VALID_NUMERIC_VALUE_IN_THE_QUANTITY_FIELD {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_A_VALID_NUMERIC_VALUE_IN_THE_QUANTITY_FIELD", resourceCulture);
            }
        }
        
        public static string PLEASE_ENTER_A_VALID_QUANTITY {
            get {
                return ResourceManager.GetString("PLEASE_ENTER_A_VALID_QUANTITY", resourceCulture);
            }
        }
        
        public static string PLEASE_LOGIN_AGAIN_IF_THIS_PROBLEM_PERSISTS_CONTACT_YOUR_SYSTEM_ADMINISTRATOR {
            get {
                return ResourceManager.GetString("PLEASE_LOGIN_AGAIN_IF_THIS_PROBLEM_PERSISTS_CONTACT_YOUR_SYSTEM_ADMINI" +
                        "STRATOR", resourceCulture);
            }
        }
        
        public static string PLEASE_TRY_AGAIN {
            get {
                return ResourceManager.GetString("PLEASE_TRY_AGAIN", resourceCulture);
            }
        }
        
        public static string PLEASE_TRY_AGAIN_IF_THIS_PROBLEM_PERSISTS_CONTACT_YOUR_SYSTEM_ADMINISTRATOR {
            get {
                return ResourceManager.GetString("PLEASE_TRY_AGAIN_IF_THIS_PROBLEM_PERSISTS_CONTACT_YOUR_SYSTEM_ADMINIS" +
                        "TRATOR", resourceCulture);
            }
        }
        
        public static string PLUS_TAX {
            get {
                return ResourceManager.GetString("PLUS_TAX", resourceCulture);
            }
        }
        
        public static string PM_INFORMATION {
            get {
                return ResourceManager.GetString("PM_INFORMATION", resourceCulture);
            }
        }
        
        public static string PO_NUMBER {
            get {
                return ResourceManager.GetString("PO_NUMBER", resourceCulture);
            }
        }
        
        public static string PR {
            get {
                return ResourceManager.GetString("PR", resourceCulture);
            }
        }
        
        public static string PREVENTATIVE_MAINTENANCE_ABBREVIATION {
            get {
                return ResourceManager.GetString("PREVENTATIVE_MAINTENANCE_ABBREVIATION", resourceCulture);
            }
        }
        
        public static string PREVIOUS {
            get {
                return ResourceManager.GetString("PREVIOUS", resourceCulture);
            }
        }
        
        public static string PRICE {
            get {
                return ResourceManager.GetString("PRICE", resourceCulture);
            }
        }
        
        public static string PRIMARY_NOTE {
            get {
                return ResourceManager.GetString("PRIMARY_NOTE", resourceCulture);
            }
        }
        
        public static string PRIMARY_PHONE {
            get {
                return ResourceManager.GetString("PRIMARY_PHONE", resourceCulture);
            }
        }
        
        public static string PRINT_NAME {
            get {
                return ResourceManager.GetString("PRINT_NAME", resourceCulture);
            }
        }
        
        public static string PRIORITY {
            get {
                return ResourceManager.GetString("PRIORITY", resourceCulture);
            }
        }
        
        public static string PRIORITY_COLOR {
            get {
                return ResourceManager.GetString("PRIORITY_COLOR", resourceCulture);
            }
        }
        
        public static string PROBLEM_CODES {
            get {
                return ResourceManager.GetString("PROBLEM_CODES", resourceCulture);
            }
        }
        
        public static string PROBLEM_DESCRIPTION {
            get {
                return ResourceManager.GetString("PROBLEM_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string PROBLEMS {
            get {
                return ResourceManager.GetString("PROBLEMS", resourceCulture);
            }
        }
        
        public static string PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_ALLOW_PRE_ORDERING_MATERIALS {
            get {
                return ResourceManager.GetString("PRODUCT_IS_NOT_CURRENTLY_CONFIGURED_TO_ALLOW_PRE_ORDERING_MATERIALS", resourceCulture);
            }
        }
        
        public static string PROSPECT {
            get {
                return ResourceManager.GetString("PROSPECT", resourceCulture);
            }
        }
        
        public static string PUSH_CALLS_FROM {
            get {
                return ResourceManager.GetString("PUSH_CALLS_FROM", resourceCulture);
            }
        }
        
        public static string PUSH_CALLS_TO {
            get {
                return ResourceManager.GetString("PUSH_CALLS_TO", resourceCulture);
            }
        }
        
        public static string QUANTITY {
            get {
                return ResourceManager.GetString("QUANTITY", resourceCulture);
            }
        }
        
        public static string QUANTITY_ABBREVIATION {
            get {
                return ResourceManager.GetString("QUANTITY_ABBREVIATION", resourceCulture);
            }
        }
        
        public static string QUANTITY_CAN_CONTAIN_ONLY_DIGITS {
            get {
                return ResourceManager.GetString("QUANTITY_CAN_CONTAIN_ONLY_DIGITS", resourceCulture);
            }
        }
        
        public static string QUANTITY_MUST_BE_A_POSITIVE_VALUE {
            get {
                return ResourceManager.GetString("QUANTITY_MUST_BE_A_POSITIVE_VALUE", resourceCulture);
            }
        }
        
        public static string QUANTITY_NOT_AVAILABLE_IN_SELECTED_BIN {
            get {
                return ResourceManager.GetString("QUANTITY_NOT_AVAILABLE_IN_SELECTED_BIN", resourceCulture);
            }
        }
        
        public static string QUESTION_SQUESTION_ANSWER_SANSWER {
            get {
                return ResourceManager.GetString("QUESTION_SQUESTION_ANSWER_SANSWER", resourceCulture);
            }
        }
        
        public static string QUICK_ADD {
            get {
                return ResourceManager.GetString("QUICK_ADD", resourceCulture);
            }
        }
        
        public static string QUICK_ADD_AN_ENTRY {
            get {
                return ResourceManager.GetString("QUICK_ADD_AN_ENTRY", resourceCulture);
            }
        }
        
        public static string QUICK_FILTERS {
            get {
                return ResourceManager.GetString("QUICK_FILTERS", resourceCulture);
            }
        }
        
        public static string QUICK_LABOR {
            get {
                return ResourceManager.GetString("QUICK_LABOR", resourceCulture);
            }
        }
        
        public static string REASSIGN {
            get {
                return ResourceManager.GetString("REASSIGN", resourceCulture);
            }
        }
        
        public static string RECEIVED {
            get {
                return ResourceManager.GetString("RECEIVED", resourceCulture);
            }
        }
        
        public static string RECHECK {
            get {
                return ResourceManager.GetString("RECHECK", resourceCulture);
            }
        }
        
        public static string REFRESH {
            get {
                return ResourceManager.GetString("REFRESH", resourceCulture);
            }
        }
        
        public static string REFRESH_ALL {
            get {
                return ResourceManager.GetString("REFRESH_ALL", resourceCulture);
            }
        }
        
        public static string REFRESH_DATA {
            get {
                return ResourceManager.GetString("REFRESH_DATA", resourceCulture);
            }
        }
        
        public static string RELATED_GROUPS {
            get {
                return ResourceManager.GetString("RELATED_GROUPS", resourceCulture);
            }
        }
        
        public static string RELEASE {
            get {
                return ResourceManager.GetString("RELEASE", resourceCulture);
            }
        }
        
        public static string REMARKS {
            get {
                return ResourceManager.GetString("REMARKS", resourceCulture);
            }
        }
        
        public static string REMOVE {
            get {
                return ResourceManager.GetString("REMOVE", resourceCulture);
            }
        }
        
        public static string REMOVE_ALL {
            get {
                return ResourceManager.GetString("REMOVE_ALL", resourceCulture);
            }
        }
        
        public static string REMOVE_DATA {
            get {
                return ResourceManager.GetString("REMOVE_DATA", resourceCulture);
            }
        }
        
        public static string REMOVE_ITEM {
            get {
                return ResourceManager.GetString("REMOVE_ITEM", resourceCulture);
            }
        }
        
        public static string REPAIR_CODES {
            get {
                return ResourceManager.GetString("REPAIR_CODES", resourceCulture);
            }
        }
        
        public static string REPAIRS {
            get {
                return ResourceManager.GetString("REPAIRS", resourceCulture);
            }
        }
        
        public static string REPAIRS_TYPE {
            get {
                return ResourceManager.GetString("REPAIRS_TYPE", resourceCulture);
            }
        }
        
        public static string REQUEST_RECEIVED {
            get {
                return ResourceManager.GetString("REQUEST_RECEIVED", resourceCulture);
            }
        }
        
        public static string REQUEST_TIMED_OUT {
            get {
                return ResourceManager.GetString("REQUEST_TIMED_OUT", resourceCulture);
            }
        }
        
        public static string REQUESTED_BY {
            get {
                return ResourceManager.GetString("REQUESTED_BY", resourceCulture);
            }
        }
        
        public static string REQUESTED_VALUE_IS_NOT_IN_SESSION {
            get {
                return ResourceManager.GetString("REQUESTED_VALUE_IS_NOT_IN_SESSION", resourceCulture);
            }
        }
        
        public static string REQUIRED_FIELD_METERID_WAS_NOT_SUPPLIED {
            get {
                return ResourceManager.GetString("REQUIRED_FIELD_METERID_WAS_NOT_SUPPLIED", resourceCulture);
            }
        }
        
        public static string REQUIRED_METER_READINGS_ARE_BEING_BYPASSED_ON_THIS_CALL {
            get {
                return ResourceManager.GetString("REQUIRED_METER_READINGS_ARE_BEING_BYPASSED_ON_THIS_CALL", resourceCulture);
            }
        }
        
        public static string REQUIRED_METER_READINGS_ARE_MISSING_AND_CAN_NOT_BE_BYPASSED_FROM_PRODUCT_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("REQUIRED_METER_READINGS_ARE_MISSING_AND_CAN_NOT_BE_BYPASSED_FROM_PROD" +
                        "UCT_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string RETRY {
            get {
                return ResourceManager.GetString("RETRY", resourceCulture);
            }
        }
        
        public static string RETRY_FAILED {
            get {
                return ResourceManager.GetString("RETRY_FAILED", resourceCulture);
            }
        }
        
        public static string SALES_REP {
            get {
                return ResourceManager.GetString("SALES_REP", resourceCulture);
            }
        }
        
        public static string SAVE {
            get {
                return ResourceManager.GetString("SAVE", resourceCulture);
            }
        }
        
        public static string SAVE_QTDETAIL_IS_NOT_CURRENTLY_IMPLEMENTED {
            get {
                return ResourceManager.GetString("SAVE_QTDETAIL_IS_NOT_CURRENTLY_IMPLEMENTED", resourceCulture);
            }
        }
        
        public static string SAVING_NEW_SERVICE_CALL_LABOR_RECORDS_IS_CURRENTLY_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("SAVING_NEW_SERVICE_CALL_LABOR_RECORDS_IS_CURRENTLY_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string SAVING_NEW_UNAVAILABLE_RECORDS_IS_CURRENTLY_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("SAVING_NEW_UNAVAILABLE_RECORDS_IS_CURRENTLY_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string SAVING_QWDETAIL_IS_NOT_CURRENTLY_IMPLEMENTED {
            get {
                return ResourceManager.GetString("SAVING_QWDETAIL_IS_NOT_CURRENTLY_IMPLEMENTED", resourceCulture);
            }
        }
        
        public static string SCAN {
            get {
                return ResourceManager.GetString("SCAN", resourceCulture);
            }
        }
        
        public static string SCAN_ERROR {
            get {
                return ResourceManager.GetString("SCAN_ERROR", resourceCulture);
            }
        }
        
        public static string SCANNING {
            get {
                return ResourceManager.GetString("SCANNING", resourceCulture);
            }
        }
        
        public static string SCHEDULE {
            get {
                return ResourceManager.GetString("SCHEDULE", resourceCulture);
            }
        }
        
        public static string SCHEDULED {
            get {
                return ResourceManager.GetString("SCHEDULED", resourceCulture);
            }
        }
        
        public static string SEARCH {
            get {
                return ResourceManager.GetString("SEARCH", resourceCulture);
            }
        }
        
        public static string SEARCH_CALLS {
            get {
                return ResourceManager.GetString("SEARCH_CALLS", resourceCulture);
            }
        }
        
        public static string SEARCH_LOCATION_REMARKS {
            get {
                return ResourceManager.GetString("SEARCH_LOCATION_REMARKS", resourceCulture);
            }
        }
        
        public static string SEARCH_ONLY_ALLOWED_ITEMS {
            get {
                return ResourceManager.GetString("SEARCH_ONLY_ALLOWED_ITEMS", resourceCulture);
            }
        }
        
        public static string SEARCH_ONLY_MY_INVENTORY {
            get {
                return ResourceManager.GetString("SEARCH_ONLY_MY_INVENTORY", resourceCulture);
            }
        }
        
        public static string SEARCH_ONLY_RELATED_ITEMS {
            get {
                return ResourceManager.GetString("SEARCH_ONLY_RELATED_ITEMS", resourceCulture);
            }
        }
        
        public static string SECOND_PHONE {
            get {
                return ResourceManager.GetString("SECOND_PHONE", resourceCulture);
            }
        }
        
        public static string SELECT_EQUIPMENT_ITEM {
            get {
                return ResourceManager.GetString("SELECT_EQUIPMENT_ITEM", resourceCulture);
            }
        }
        
        public static string SELECT_ITEM {
            get {
                return ResourceManager.GetString("SELECT_ITEM", resourceCulture);
            }
        }
        
        public static string SELECT_LOCATION {
            get {
                return ResourceManager.GetString("SELECT_LOCATION", resourceCulture);
            }
        }
        
        public static string SELECT_MODEL {
            get {
                return ResourceManager.GetString("SELECT_MODEL", resourceCulture);
            }
        }
        
        public static string SELECTED_FILE_EXCEEDS_MAXIMUM_ALLOWED_SIZE {
            get {
                return ResourceManager.GetString("SELECTED_FILE_EXCEEDS_MAXIMUM_ALLOWED_SIZE", resourceCulture);
            }
        }
        
        public static string SEND {
            get {
                return ResourceManager.GetString("SEND", resourceCulture);
            }
        }
        
        public static string SEND_SUMMARY_TO_CUSTOMER_IS_NOT_ENABLED {
            get {
                return ResourceManager.GetString("SEND_SUMMARY_TO_CUSTOMER_IS_NOT_ENABLED", resourceCulture);
            }
        }
        
        public static string SEND_TO {
            get {
                return ResourceManager.GetString("SEND_TO", resourceCulture);
            }
        }
        
        public static string SERIAL {
            get {
                return ResourceManager.GetString("SERIAL", resourceCulture);
            }
        }
        
        public static string SERIAL_NUMBER_ABBREVIATION {
            get {
                return ResourceManager.GetString("SERIAL_NUMBER_ABBREVIATION", resourceCulture);
            }
        }
        
        public static string SERIAL_NUMBER_MUST_BE_PROVIDED_IF_MATERIAL_IS_MARKED_AS_USED {
            get {
                return ResourceManager.GetString("SERIAL_NUMBER_MUST_BE_PROVIDED_IF_MATERIAL_IS_MARKED_AS_USED", resourceCulture);
            }
        }
        
        public static string SERIAL_NUMBERS {
            get {
                return ResourceManager.GetString("SERIAL_NUMBERS", resourceCulture);
            }
        }
        
        public static string SERVER_CALL_MARKED_OK_TO_INVOICE_AND_SENT_TO_SERVER_HAS_NO_LABOR_RECORDS_ENSURE_THE_CALL_HAS_LABOR_SPECIFIED_AND_TRY_TO_SYNCH_AGAIN {
            get {
                return ResourceManager.GetString("SERVER_CALL_MARKED_OK_TO_INVOICE_AND_SENT_TO_SERVER_HAS_NO_LABOR_RECO" +
                        "RDS_ENSURE_THE_CALL_HAS_LABOR_SPECIFIED_AND_TRY_TO_SYNCH_AGAIN", resourceCulture);
            }
        }
        
        public static string SERVER_EMAIL_SETTINGS_ARE_NOT_CONFIGURED_PROPERLY {
            get {
                return ResourceManager.GetString("SERVER_EMAIL_SETTINGS_ARE_NOT_CONFIGURED_PROPERLY", resourceCulture);
            }
        }
        
        public static string SERVER_ERROR {
            get {
                return ResourceManager.GetString("SERVER_ERROR", resourceCulture);
            }
        }
        
        public static string SERVER_IS_NOT_A_VALID_LICENSING_SERVER {
            get {
                return ResourceManager.GetString("SERVER_IS_NOT_A_VALID_LICENSING_SERVER", resourceCulture);
            }
        }
        
        public static string SERVICE_CALL_LABORS_CANT_BE_DELETED {
            get {
                return ResourceManager.GetString("SERVICE_CALL_LABORS_CANT_BE_DELETED", resourceCulture);
            }
        }
        
        public static string SERVICE_CALL_SUMMARY {
            get {
                return ResourceManager.GetString("SERVICE_CALL_SUMMARY", resourceCulture);
            }
        }
        
        public static string SERVICE_CALLS_THAT_ARE_INVOICED_CANT_BE_EDITED {
            get {
                return ResourceManager.GetString("SERVICE_CALLS_THAT_ARE_INVOICED_CANT_BE_EDITED", resourceCulture);
            }
        }
        
        public static string SERVICE_HOURS {
            get {
                return ResourceManager.GetString("SERVICE_HOURS", resourceCulture);
            }
        }
        
        public static string SERVICE_LABOR {
            get {
                return ResourceManager.GetString("SERVICE_LABOR", resourceCulture);
            }
        }
        
        public static string SERVICE_TRAVEL {
            get {
                return ResourceManager.GetString("SERVICE_TRAVEL", resourceCulture);
            }
        }
        
        public static string SERVICEABLE_ITEMS {
            get {
                return ResourceManager.GetString("SERVICEABLE_ITEMS", resourceCulture);
            }
        }
        
        public static string SET {
            get {
                return ResourceManager.GetString("SET", resourceCulture);
            }
        }
        
        public static string SHIP_TO_CUSTOMER {
            get {
                return ResourceManager.GetString("SHIP_TO_CUSTOMER", resourceCulture);
            }
        }
        
        public static string SHIP_TO_TECHNICIAN {
            get {
                return ResourceManager.GetString("SHIP_TO_TECHNICIAN", resourceCulture);
            }
        }
        
        public static string SHORT {
            get {
                return ResourceManager.GetString("SHORT", resourceCulture);
            }
        }
        
        public static string SHOW {
            get {
                return ResourceManager.GetString("SHOW", resourceCulture);
            }
        }
        
        public static string SHOW_ALL {
            get {
                return ResourceManager.GetString("SHOW_ALL", resourceCulture);
            }
        }
        
        public static string SHOW_GAPS {
            get {
                return ResourceManager.GetString("SHOW_GAPS", resourceCulture);
            }
        }
        
        public static string SHOW_ONLY_HOST_EQUIPMENT {
            get {
                return ResourceManager.GetString("SHOW_ONLY_HOST_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string SHOW_TOP {
            get {
                return ResourceManager.GetString("SHOW_TOP", resourceCulture);
            }
        }
        
        public static string SIGN {
            get {
                return ResourceManager.GetString("SIGN", resourceCulture);
            }
        }
        
        public static string SIGNATURE {
            get {
                return ResourceManager.GetString("SIGNATURE", resourceCulture);
            }
        }
        
        public static string SITE {
            get {
                return ResourceManager.GetString("SITE", resourceCulture);
            }
        }
        
        public static string SKIP {
            get {
                return ResourceManager.GetString("SKIP", resourceCulture);
            }
        }
        
        public static string SKIPPING_COMPLETION_ERROR {
            get {
                return ResourceManager.GetString("SKIPPING_COMPLETION_ERROR", resourceCulture);
            }
        }
        
        public static string SKIPPING_COMPLETION_ERRORS_ATTACH_TO_CALL {
            get {
                return ResourceManager.GetString("SKIPPING_COMPLETION_ERRORS_ATTACH_TO_CALL", resourceCulture);
            }
        }
        
        public static string SMTP_PORT {
            get {
                return ResourceManager.GetString("SMTP_PORT", resourceCulture);
            }
        }
        
        public static string SOURCE {
            get {
                return ResourceManager.GetString("SOURCE", resourceCulture);
            }
        }
        
        public static string SOURCE_BIN {
            get {
                return ResourceManager.GetString("SOURCE_BIN", resourceCulture);
            }
        }
        
        public static string SOURCE_COLUMN_NAME_PROPERTY_MUST_BE_SPECIFIED {
            get {
                return ResourceManager.GetString("SOURCE_COLUMN_NAME_PROPERTY_MUST_BE_SPECIFIED", resourceCulture);
            }
        }
        
        public static string SOURCE_LOCATION {
            get {
                return ResourceManager.GetString("SOURCE_LOCATION", resourceCulture);
            }
        }
        
        public static string SOURCE_WAREHOUSE {
            get {
                return ResourceManager.GetString("SOURCE_WAREHOUSE", resourceCulture);
            }
        }
        
        public static string SPECIFIED_EMAIL_ADDRESS_IS_NOT_VALID {
            get {
                return ResourceManager.GetString("SPECIFIED_EMAIL_ADDRESS_IS_NOT_VALID", resourceCulture);
            }
        }
        
        public static string SRC_WAREHOUSE {
            get {
                return ResourceManager.GetString("SRC_WAREHOUSE", resourceCulture);
            }
        }
        
        public static string STANDARD_HOURS {
            get {
                return ResourceManager.GetString("STANDARD_HOURS", resourceCulture);
            }
        }
        
        public static string START {
            get {
                return ResourceManager.GetString("START", resourceCulture);
            }
        }
        
        public static string START_ODOMETER {
            get {
                return ResourceManager.GetString("START_ODOMETER", resourceCulture);
            }
        }
        
        public static string START_ODOMETER_CANNOT_BE_NEGATIVE {
            get {
                return ResourceManager.GetString("START_ODOMETER_CANNOT_BE_NEGATIVE", resourceCulture);
            }
        }
        
        public static string START_ODOMETER_MUST_BE_SET_IF_END_ODOMETER_IS_SET {
            get {
                return ResourceManager.GetString("START_ODOMETER_MUST_BE_SET_IF_END_ODOMETER_IS_SET", resourceCulture);
            }
        }
        
        public static string START_TIME {
            get {
                return ResourceManager.GetString("START_TIME", resourceCulture);
            }
        }
        
        public static string START_TIME_CANNOT_BE_EARLIER_THAN_X {
            get {
                return ResourceManager.GetString("START_TIME_CANNOT_BE_EARLIER_THAN_X", resourceCulture);
            }
        }
        
        public static string START_TIME_CANNOT_BE_LATER_THAN_END_TIME {
            get {
                return ResourceManager.GetString("START_TIME_CANNOT_BE_LATER_THAN_END_TIME", resourceCulture);
            }
        }
        
        public static string START_TIME_ENTRY {
            get {
                return ResourceManager.GetString("START_TIME_ENTRY", resourceCulture);
            }
        }
        
        public static string STATE {
            get {
                return ResourceManager.GetString("STATE", resourceCulture);
            }
        }
        
        public static string STATUS {
            get {
                return ResourceManager.GetString("STATUS", resourceCulture);
            }
        }
        
        public static string STATUS_ASSISTING {
            get {
                return ResourceManager.GetString("STATUS_ASSISTING", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_A {
            get {
                return ResourceManager.GetString("STATUS_CODE_A", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_C {
            get {
                return ResourceManager.GetString("STATUS_CODE_C", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_CMP {
            get {
                return ResourceManager.GetString("STATUS_CODE_CMP", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_D {
            get {
                return ResourceManager.GetString("STATUS_CODE_D", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_DEP {
            get {
                return ResourceManager.GetString("STATUS_CODE_DEP", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_H {
            get {
                return ResourceManager.GetString("STATUS_CODE_H", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_HIST {
            get {
                return ResourceManager.GetString("STATUS_CODE_HIST", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_I {
            get {
                return ResourceManager.GetString("STATUS_CODE_I", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_OKB {
            get {
                return ResourceManager.GetString("STATUS_CODE_OKB", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_P {
            get {
                return ResourceManager.GetString("STATUS_CODE_P", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_S {
            get {
                return ResourceManager.GetString("STATUS_CODE_S", resourceCulture);
            }
        }
        
        public static string STATUS_CODE_X {
            get {
                return ResourceManager.GetString("STATUS_CODE_X", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_A {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_A", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_C {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_C", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_CMP {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_CMP", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_D {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_D", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_DEP {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_DEP", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_H {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_H", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_HIST {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_HIST", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_I {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_I", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_OKB {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_OKB", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_P {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_P", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_S {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_S", resourceCulture);
            }
        }
        
        public static string STATUS_DESCRIPTION_X {
            get {
                return ResourceManager.GetString("STATUS_DESCRIPTION_X", resourceCulture);
            }
        }
        
        public static string STATUS_IS_REQUIRED_AND_WAS_NOT_SUPPLIED {
            get {
                return ResourceManager.GetString("STATUS_IS_REQUIRED_AND_WAS_NOT_SUPPLIED", resourceCulture);
            }
        }
        
        public static string STATUS_UNKNOWN {
            get {
                return ResourceManager.GetString("STATUS_UNKNOWN", resourceCulture);
            }
        }
        
        public static string STOCK_TYPE {
            get {
                return ResourceManager.GetString("STOCK_TYPE", resourceCulture);
            }
        }
        
        public static string SUBMIT {
            get {
                return ResourceManager.GetString("SUBMIT", resourceCulture);
            }
        }
        
        public static string SUBMITTED {
            get {
                return ResourceManager.GetString("SUBMITTED", resourceCulture);
            }
        }
        
        public static string SUBTOTAL {
            get {
                return ResourceManager.GetString("SUBTOTAL", resourceCulture);
            }
        }
        
        public static string SUCCESSFUL_INVOICE_REQUESTS {
            get {
                return ResourceManager.GetString("SUCCESSFUL_INVOICE_REQUESTS", resourceCulture);
            }
        }
        
        public static string SUPPLY {
            get {
                return ResourceManager.GetString("SUPPLY", resourceCulture);
            }
        }
        
        public static string SYNC_ERROR {
            get {
                return ResourceManager.GetString("SYNC_ERROR", resourceCulture);
            }
        }
        
        public static string SYNC_ERRORS {
            get {
                return ResourceManager.GetString("SYNC_ERRORS", resourceCulture);
            }
        }
        
        public static string SYNCING {
            get {
                return ResourceManager.GetString("SYNCING", resourceCulture);
            }
        }
        
        public static string TAX {
            get {
                return ResourceManager.GetString("TAX", resourceCulture);
            }
        }
        
        public static string TECHNICIAN {
            get {
                return ResourceManager.GetString("TECHNICIAN", resourceCulture);
            }
        }
        
        public static string TECHNICIAN_NOTES {
            get {
                return ResourceManager.GetString("TECHNICIAN_NOTES", resourceCulture);
            }
        }
        
        public static string TECHNICIAN_YOU_SPECIFIED_DOES_NOT_HAVE_THE_QUANITY_OF_ITEM_REQUESTED_IN_STOCK {
            get {
                return ResourceManager.GetString("TECHNICIAN_YOU_SPECIFIED_DOES_NOT_HAVE_THE_QUANITY_OF_ITEM_REQUESTED_" +
                        "IN_STOCK", resourceCulture);
            }
        }
        
        public static string TECHNICIAN_YOU_SPECIFIED_DOES_NOT_HAVE_THE_SERIAL_NUMBER_REQUESTED_IN_STOCK {
            get {
                return ResourceManager.GetString("TECHNICIAN_YOU_SPECIFIED_DOES_NOT_HAVE_THE_SERIAL_NUMBER_REQUESTED_IN" +
                        "_STOCK", resourceCulture);
            }
        }
        
        public static string TECHNICIANID_IS_REQUIRED_AND_WAS_NOT_SUPPLIED {
            get {
                return ResourceManager.GetString("TECHNICIANID_IS_REQUIRED_AND_WAS_NOT_SUPPLIED", resourceCulture);
            }
        }
        
        public static string TECHNICIANS {
            get {
                return ResourceManager.GetString("TECHNICIANS", resourceCulture);
            }
        }
        
        public static string TERMS {
            get {
                return ResourceManager.GetString("TERMS", resourceCulture);
            }
        }
        
        public static string TERRITORIES {
            get {
                return ResourceManager.GetString("TERRITORIES", resourceCulture);
            }
        }
        
        public static string TERRITORY {
            get {
                return ResourceManager.GetString("TERRITORY", resourceCulture);
            }
        }
        
        public static string THE_BROWSERS_APPLICATION_CACHE_UNAVAILABLE_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("THE_BROWSERS_APPLICATION_CACHE_UNAVAILABLE_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        public static string THE_CALL_SUMMARY_COULD_NOT_BE_GENERATED {
            get {
                return ResourceManager.GetString("THE_CALL_SUMMARY_COULD_NOT_BE_GENERATED", resourceCulture);
            }
        }
        
        public static string THE_CURRENT_STATUS_OF_THIS_CALL_PREVENTS_IT_FROM_BEING_COMPLETED {
            get {
                return ResourceManager.GetString("THE_CURRENT_STATUS_OF_THIS_CALL_PREVENTS_IT_FROM_BEING_COMPLETED", resourceCulture);
            }
        }
        
        public static string THE_DESCRIPTION_MAY_NOT_EXCEED_255_CHARACTERS {
            get {
                return ResourceManager.GetString("THE_DESCRIPTION_MAY_NOT_EXCEED_255_CHARACTERS", resourceCulture);
            }
        }
        
        public static string THE_DISPATCH_TIME_DISPATCHTIME_IS_EARLIER_THAN_THE_CALL_RECEIVED_TIME_CALLRECEIVEDTIME {
            get {
                return ResourceManager.GetString("THE_DISPATCH_TIME_DISPATCHTIME_IS_EARLIER_THAN_THE_CALL_RECEIVED_TIME" +
                        "_CALLRECEIVEDTIME", resourceCulture);
            }
        }
        
        public static string THE_INFORMATION_REQUESTED_COULD_NOT_BE_OBTAINED {
            get {
                return ResourceManager.GetString("THE_INFORMATION_REQUESTED_COULD_NOT_BE_OBTAINED", resourceCulture);
            }
        }
        
        public static string THE_IP_ADDRESS_MAY_NOT_EXCEED_55_CHARACTERS {
            get {
                return ResourceManager.GetString("THE_IP_ADDRESS_MAY_NOT_EXCEED_55_CHARACTERS", resourceCulture);
            }
        }
        
        public static string THE_ITEM_NUMBER_YOU_BAVE_DOES_NOT_MATCH_EXISTING_PRIROREL {
            get {
                return ResourceManager.GetString("THE_ITEM_NUMBER_YOU_BAVE_DOES_NOT_MATCH_EXISTING_PRIROREL", resourceCulture);
            }
        }
        
        public static string THE_LABOR_NOTES_MAY_NOT_EXCEED_1024_CHARACTERS {
            get {
                return ResourceManager.GetString("THE_LABOR_NOTES_MAY_NOT_EXCEED_1024_CHARACTERS", resourceCulture);
            }
        }
        
        public static string THE_LABOR_REMARKS_MAY_NOT_EXCEED_1024_CHARACTERS {
            get {
                return ResourceManager.GetString("THE_LABOR_REMARKS_MAY_NOT_EXCEED_1024_CHARACTERS", resourceCulture);
            }
        }
        
        public static string THE_LICENSE_KEY_INFORMATION_COULD_NOT_BE_UPDATED_PLEASE_TRY_OR_CONTACT_X_FOR_ASSISTANCE_X {
            get {
                return ResourceManager.GetString("THE_LICENSE_KEY_INFORMATION_COULD_NOT_BE_UPDATED_PLEASE_TRY_OR_CONTAC" +
                        "T_X_FOR_ASSISTANCE_X", resourceCulture);
            }
        }
        
        public static string THE_LICENSE_KEY_IS_EXPIRED_PLEASE_CONTACT_X_FOR_ASSISTANCE {
            get {
                return ResourceManager.GetString("THE_LICENSE_KEY_IS_EXPIRED_PLEASE_CONTACT_X_FOR_ASSISTANCE", resourceCulture);
            }
        }
        
        public static string THE_LICENSE_KEY_IS_FOR_PREVIOUS_VERSION_PLEASE_CONTACT_X_FOR_ASSISTANCE {
            get {
                return ResourceManager.GetString("THE_LICENSE_KEY_IS_FOR_PREVIOUS_VERSION_PLEASE_CONTACT_X_FOR_ASSISTANC" +
                        "E", resourceCulture);
            }
        }
        
        public static string THE_LICENSE_KEY_IS_INVALID_PLEASE_CONTACT_X_FOR_ASSISTANCE_X {
            get {
                return ResourceManager.GetString("THE_LICENSE_KEY_IS_INVALID_PLEASE_CONTACT_X_FOR_ASSISTANCE_X", resourceCulture);
            }
        }
        
        public static string THE_LOCATION_REMARKS_MAY_NOT_EXCEED_128_CHARACTERS {
            get {
                return ResourceManager.GetString("THE_LOCATION_REMARKS_MAY_NOT_EXCEED_128_CHARACTERS", resourceCulture);
            }
        }
        
        public static string THE_MAC_ADDRESS_MAY_NOT_EXCEED_32_CHARACTERS {
            get {
                return ResourceManager.GetString("THE_MAC_ADDRESS_MAY_NOT_EXCEED_32_CHARACTERS", resourceCulture);
            }
        }
        
        public static string THE_METER_READING_DATE_PROVIDED_FOR_METERTYPE_IS_IN_FUTURE_AND_CANT_BE_ACCEPTED {
            get {
                return ResourceManager.GetString("THE_METER_READING_DATE_PROVIDED_FOR_METERTYPE_IS_IN_FUTURE_AND_CANT_B" +
                        "E_ACCEPTED", resourceCulture);
            }
        }
        
        public static string THE_METER_READING_METERTYPE_METERDISPLAY_IS_GREATER_THAN_ONE_ALREADY_IN_SYSTEM_FOR_FUTURE_DATE {
            get {
                return ResourceManager.GetString("THE_METER_READING_METERTYPE_METERDISPLAY_IS_GREATER_THAN_ONE_ALREADY_I" +
                        "N_SYSTEM_FOR_FUTURE_DATE", resourceCulture);
            }
        }
        
        public static string THE_METER_READING_METERTYPE_METERDISPLAY_IS_LESS_THAN_THE_PREVIOUS_METER {
            get {
                return ResourceManager.GetString("THE_METER_READING_METERTYPE_METERDISPLAY_IS_LESS_THAN_THE_PREVIOUS_ME" +
                        "TER", resourceCulture);
            }
        }
        
        public static string THE_METER_READING_METERTYPE_METERDISPLAY_IS_NOT_VALID {
            get {
                return ResourceManager.GetString("THE_METER_READING_METERTYPE_METERDISPLAY_IS_NOT_VALID", resourceCulture);
            }
        }
        
        public static string THE_METER_READING_METERTYPE_METERDISPLAY_IS_UNREASONABLY_HIGH {
            get {
                return ResourceManager.GetString("THE_METER_READING_METERTYPE_METERDISPLAY_IS_UNREASONABLY_HIGH", resourceCulture);
            }
        }
        
        public static string THE_METER_READING_PROVIDED_FOR_METERTYPE_HAS_TOO_MANY_DIGITS {
            get {
                return ResourceManager.GetString("THE_METER_READING_PROVIDED_FOR_METERTYPE_HAS_TOO_MANY_DIGITS", resourceCulture);
            }
        }
        
        public static string THE_NEW_PASSWORDS_DO_NOT_MATCH {
            get {
                return ResourceManager.GetString("THE_NEW_PASSWORDS_DO_NOT_MATCH", resourceCulture);
            }
        }
        
        public static string THE_NOTE_COULD_NOT_BE_SAVED {
            get {
                return ResourceManager.GetString("THE_NOTE_COULD_NOT_BE_SAVED", resourceCulture);
            }
        }
        
        public static string THE_OPERATION_YOU_ARE_ATTEMPTING_IS_INVALID {
            get {
                return ResourceManager.GetString("THE_OPERATION_YOU_ARE_ATTEMPTING_IS_INVALID", resourceCulture);
            }
        }
        
        public static string THE_PASSWORD_DOES_NOTES_MEET_THE_COMPLEXITY_REQUIREMENTS {
            get {
                return ResourceManager.GetString("THE_PASSWORD_DOES_NOTES_MEET_THE_COMPLEXITY_REQUIREMENTS", resourceCulture);
            }
        }
        
        public static string THE_PASSWORD_IS_NOT_VALID {
            get {
                return ResourceManager.GetString("THE_PASSWORD_IS_NOT_VALID", resourceCulture);
            }
        }
        
        public static string THE_QUANTITY_IS_NOT_PRESENT_IN_THE_SELECTED_BIN {
            get {
                return ResourceManager.GetString("THE_QUANTITY_IS_NOT_PRESENT_IN_THE_SELECTED_BIN", resourceCulture);
            }
        }
        
        public static string THE_QUANTITY_REQUESTED_OF_THIS_ITEM_IS_NOT_IN_YOUR_STOCK {
            get {
                return ResourceManager.GetString("THE_QUANTITY_REQUESTED_OF_THIS_ITEM_IS_NOT_IN_YOUR_STOCK", resourceCulture);
            }
        }
        
        public static string THE_QUANTITY_REQUESTED_OF_THIS_ITEM_NOT_IN_STOCK_THIS_WILL_OVER_ALLOCATE_INVENTORY {
            get {
                return ResourceManager.GetString("THE_QUANTITY_REQUESTED_OF_THIS_ITEM_NOT_IN_STOCK_THIS_WILL_OVER_ALLOCA" +
                        "TE_INVENTORY", resourceCulture);
            }
        }
        
        public static string THE_REQUESTED_ACTION_CANNOT_BE_PERFORMED_DUE_TO_INSUFFICIENT_RIGHTS {
            get {
                return ResourceManager.GetString("THE_REQUESTED_ACTION_CANNOT_BE_PERFORMED_DUE_TO_INSUFFICIENT_RIGHTS", resourceCulture);
            }
        }
        
        public static string THE_RESPONSE_TIME_EXCEEDS_IWARNRESPONSE_HOURS {
            get {
                return ResourceManager.GetString("THE_RESPONSE_TIME_EXCEEDS_IWARNRESPONSE_HOURS", resourceCulture);
            }
        }
        
        public static string THE_SELECTED_HOLD_CANNOT_BE_RELEASED {
            get {
                return ResourceManager.GetString("THE_SELECTED_HOLD_CANNOT_BE_RELEASED", resourceCulture);
            }
        }
        
        public static string THE_SELECTED_HOLD_CANNOT_BE_SET {
            get {
                return ResourceManager.GetString("THE_SELECTED_HOLD_CANNOT_BE_SET", resourceCulture);
            }
        }
        
        public static string THE_SERVER_COULD_NOT_BE_ACTIVATED_PLEASE_CONTACT_X_FOR_ASSISTANCE_X {
            get {
                return ResourceManager.GetString("THE_SERVER_COULD_NOT_BE_ACTIVATED_PLEASE_CONTACT_X_FOR_ASSISTANCE_X", resourceCulture);
            }
        }
        
        public static string THE_SERVER_COULD_NOT_BE_REACHED {
            get {
                return ResourceManager.GetString("THE_SERVER_COULD_NOT_BE_REACHED", resourceCulture);
            }
        }
        
        public static string THE_SERVER_WAS_UNABLE_TO_PROVIDE_INFORMATION {
            get {
                return ResourceManager.GetString("THE_SERVER_WAS_UNABLE_TO_PROVIDE_INFORMATION", resourceCulture);
            }
        }
        
        public static string THE_SUMMARY_ATTACHMENT_EXCEEDS_MAX_FILE_SIZE {
            get {
                return ResourceManager.GetString("THE_SUMMARY_ATTACHMENT_EXCEEDS_MAX_FILE_SIZE", resourceCulture);
            }
        }
        
        public static string THE_SUMMARY_COULD_NOT_BE_ATTACHED_TO_THE_CALL {
            get {
                return ResourceManager.GetString("THE_SUMMARY_COULD_NOT_BE_ATTACHED_TO_THE_CALL", resourceCulture);
            }
        }
        
        public static string THE_SUMMARY_COULD_NOT_BE_SENT_TO {
            get {
                return ResourceManager.GetString("THE_SUMMARY_COULD_NOT_BE_SENT_TO", resourceCulture);
            }
        }
        
        public static string THE_SUMMARY_COULD_NOT_BE_SENT_TO_THE_REQUESTED_EMAIL_ADDRESSES {
            get {
                return ResourceManager.GetString("THE_SUMMARY_COULD_NOT_BE_SENT_TO_THE_REQUESTED_EMAIL_ADDRESSES", resourceCulture);
            }
        }
        
        public static string THE_TIMECARD_HAS_BEEN_SUBMITTED {
            get {
                return ResourceManager.GetString("THE_TIMECARD_HAS_BEEN_SUBMITTED", resourceCulture);
            }
        }
        
        public static string THE_TOTAL_LABOR_TIME_EXCEEDS_IWARNLABOR_HOURS {
            get {
                return ResourceManager.GetString("THE_TOTAL_LABOR_TIME_EXCEEDS_IWARNLABOR_HOURS", resourceCulture);
            }
        }
        
        public static string THE_TOTAL_MILEAGE_EXCEEDS_IWARNMILEAGE_iWarn_MILES {
            get {
                return ResourceManager.GetString("THE_TOTAL_MILEAGE_EXCEEDS_IWARNMILEAGE_iWarn_MILES", resourceCulture);
            }
        }
        
        public static string THE_USER_NOT_CONFIGURED_IN_EMPLOYEES_IN_EAUTO_NEED_TO_CHOOSE_USER_FROM_EMPLOYEE_SCREEN_TO_MAP_USER_TO_EMPLOYEE {
            get {
                return ResourceManager.GetString("THE_USER_NOT_CONFIGURED_IN_EMPLOYEES_IN_EAUTO_NEED_TO_CHOOSE_USER_FRO" +
                        "M_EMPLOYEE_SCREEN_TO_MAP_USER_TO_EMPLOYEE", resourceCulture);
            }
        }
        
        public static string THE_VERIFICATION_INFORMATION_COULD_NOT_BE_SAVED {
            get {
                return ResourceManager.GetString("THE_VERIFICATION_INFORMATION_COULD_NOT_BE_SAVED", resourceCulture);
            }
        }
        
        public static string THE_WAREHOUSE_AND_BIN_COULD_NOT_BE_IDENTIFIED {
            get {
                return ResourceManager.GetString("THE_WAREHOUSE_AND_BIN_COULD_NOT_BE_IDENTIFIED", resourceCulture);
            }
        }
        
        public static string THE_WAREHOUSE_BIN_COMBINATION_REQUIRED_TO_USE {
            get {
                return ResourceManager.GetString("THE_WAREHOUSE_BIN_COMBINATION_REQUIRED_TO_USE", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_ASSISTANTS_ON_CALL {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_ASSISTANTS_ON_CALL", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_AVAILABLE_OPEN_PAY_PERIODS_TO_CHOOSE_FROM {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_AVAILABLE_OPEN_PAY_PERIODS_TO_CHOOSE_FROM", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_BINS_MATCHING_YOUR_QUERY {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_BINS_MATCHING_YOUR_QUERY", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_CALLS_SHOWN {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_CALLS_SHOWN", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_DETAILS_ON_THIS_MOVE_ORDER {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_DETAILS_ON_THIS_MOVE_ORDER", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_EQUIPMENT_DETAILS_ON_THIS_CHANGE_ORDER {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_EQUIPMENT_DETAILS_ON_THIS_CHANGE_ORDER", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_ITEMS_MATCHING_YOUR_QUERY {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_ITEMS_MATCHING_YOUR_QUERY", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_ITEMS_ON_THIS_TRANSFER {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_ITEMS_ON_THIS_TRANSFER", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_NOTES_RECORDED_ON_THIS_CALL {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_NOTES_RECORDED_ON_THIS_CALL", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_OTHER_TECHS_THAT_HAVE_THIS_ITEM {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_OTHER_TECHS_THAT_HAVE_THIS_ITEM", resourceCulture);
            }
        }
        
        public static string THERE_ARE_CURRENTLY_NO_SERIAL_NUMBERS_FOR_THIS_PART_IN_YOUR_STOCK {
            get {
                return ResourceManager.GetString("THERE_ARE_CURRENTLY_NO_SERIAL_NUMBERS_FOR_THIS_PART_IN_YOUR_STOCK", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NO_ACTIVE_HOLDS_FOR_CALL {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_ACTIVE_HOLDS_FOR_CALL", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NO_AVAILABLE_USER_LICENSES_PLEASE_CONTACT_X_TO_PURCHASE {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_AVAILABLE_USER_LICENSES_PLEASE_CONTACT_X_TO_PURCHASE", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NO_METERS_ON_THIS_EQUIPMENT {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_METERS_ON_THIS_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NO_NEEDED_ITEMS {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_NEEDED_ITEMS", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NO_SYNC_ERRORS_ON_THIS_CALL {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_SYNC_ERRORS_ON_THIS_CALL", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NO_TIME_CARD_GAPS_BETWEEN_BEGIN_OF_DAY_AND_NOW {
            get {
                return ResourceManager.GetString("THERE_ARE_NO_TIME_CARD_GAPS_BETWEEN_BEGIN_OF_DAY_AND_NOW", resourceCulture);
            }
        }
        
        public static string THERE_ARE_NONE_AVAILABLE {
            get {
                return ResourceManager.GetString("THERE_ARE_NONE_AVAILABLE", resourceCulture);
            }
        }
        
        public static string THERE_IS_A_PROBLEM_WITH_THE_METERTYPE_METER_READING_YOU_ENTERED_CONTACT_YOUR_DEALER_FOR_MORE_INFO {
            get {
                return ResourceManager.GetString("THERE_IS_A_PROBLEM_WITH_THE_METERTYPE_METER_READING_YOU_ENTERED_CONTA" +
                        "CT_YOUR_DEALER_FOR_MORE_INFO", resourceCulture);
            }
        }
        
        public static string THERE_WERE_NO_CUSTOMERS_FOUND_MATCHING_THE_SEARCH_CRITERIA {
            get {
                return ResourceManager.GetString("THERE_WERE_NO_CUSTOMERS_FOUND_MATCHING_THE_SEARCH_CRITERIA", resourceCulture);
            }
        }
        
        public static string THERE_WERE_NO_EQUIPMENT_FOUND_MATCHING_THE_SEARCH_CRITERIA {
            get {
                return ResourceManager.GetString("THERE_WERE_NO_EQUIPMENT_FOUND_MATCHING_THE_SEARCH_CRITERIA", resourceCulture);
            }
        }
        
        public static string THERE_WERE_NO_LOCATION_DETAILS_FOUND_FOR_THE_ITEM_SELECTED {
            get {
                return ResourceManager.GetString("THERE_WERE_NO_LOCATION_DETAILS_FOUND_FOR_THE_ITEM_SELECTED", resourceCulture);
            }
        }
        
        public static string THERE_WERE_NO_TIME_CARDS_FOUND_MATCHING_THE_SEARCH_CRITERIA {
            get {
                return ResourceManager.GetString("THERE_WERE_NO_TIME_CARDS_FOUND_MATCHING_THE_SEARCH_CRITERIA", resourceCulture);
            }
        }
        
        public static string THIS_CALL_HAS_BEEN_REASSIGNED_TO_A_DIFFERENT_TECHNICIAN_YOU_CAN_NO_LONGER_SYNCH_THIS_CALL {
            get {
                return ResourceManager.GetString("THIS_CALL_HAS_BEEN_REASSIGNED_TO_A_DIFFERENT_TECHNICIAN_YOU_CAN_NO_LO" +
                        "NGER_SYNCH_THIS_CALL", resourceCulture);
            }
        }
        
        public static string THIS_CALL_HAS_NO_LABOR_RECORDS {
            get {
                return ResourceManager.GetString("THIS_CALL_HAS_NO_LABOR_RECORDS", resourceCulture);
            }
        }
        
        public static string THIS_CALL_HAS_STATUS_OF_STATUS_ONLY_ON_HOLD_CALLS_CAN_BE_RELEASED_FROM_ON_HOLD {
            get {
                return ResourceManager.GetString("THIS_CALL_HAS_STATUS_OF_STATUS_ONLY_ON_HOLD_CALLS_CAN_BE_RELEASED_FROM" +
                        "_ON_HOLD", resourceCulture);
            }
        }
        
        public static string THIS_DAY_IS_NOT_A_WORK_DAY {
            get {
                return ResourceManager.GetString("THIS_DAY_IS_NOT_A_WORK_DAY", resourceCulture);
            }
        }
        
        public static string THIS_DETAIL_IS_CURRENTLY_BEING_REFERENCED_AND_CANNOT_BE_DELETED {
            get {
                return ResourceManager.GetString("THIS_DETAIL_IS_CURRENTLY_BEING_REFERENCED_AND_CANNOT_BE_DELETED", resourceCulture);
            }
        }
        
        public static string THIS_ITEM_IS_RETURNABLE {
            get {
                return ResourceManager.GetString("THIS_ITEM_IS_RETURNABLE", resourceCulture);
            }
        }
        
        public static string THIS_LICENSE_KEY_HAS_EXPIRED_A_KEY_MUST {
            get {
                return ResourceManager.GetString("THIS_LICENSE_KEY_HAS_EXPIRED_A_KEY_MUST", resourceCulture);
            }
        }
        
        public static string THIS_MATERIAL_IS_LINKED_TO_A_PURCHASE_ORDER {
            get {
                return ResourceManager.GetString("THIS_MATERIAL_IS_LINKED_TO_A_PURCHASE_ORDER", resourceCulture);
            }
        }
        
        public static string THIS_MATERIAL_IS_LINKED_TO_A_TRANSFER_ORDER {
            get {
                return ResourceManager.GetString("THIS_MATERIAL_IS_LINKED_TO_A_TRANSFER_ORDER", resourceCulture);
            }
        }
        
        public static string THIS_MAY_CAUSE_THE_APPLIATION_TO_BECOME_UNSTABLE_DO_YOU_REALLY_WANT_TO_REMOVE_IT {
            get {
                return ResourceManager.GetString("THIS_MAY_CAUSE_THE_APPLIATION_TO_BECOME_UNSTABLE_DO_YOU_REALLY_WANT_T" +
                        "O_REMOVE_IT", resourceCulture);
            }
        }
        
        public static string THIS_TRANSFER_IS_NO_LONGER_COMPATIBLE_WITH_PRODUCT_TECHNICIANID_FIELDS_NOT_SET_CORRECTLY_COULD_HAPPEN_IF_NOT_EDITED_FROM_EAUTO {
            get {
                return ResourceManager.GetString("THIS_TRANSFER_IS_NO_LONGER_COMPATIBLE_WITH_PRODUCT_TECHNICIANID_FIELDS" +
                        "_NOT_SET_CORRECTLY_COULD_HAPPEN_IF_NOT_EDITED_FROM_EAUTO", resourceCulture);
            }
        }
        
        public static string THIS_VERSION_OF_X_IS_NOT_COMPATIBLE_WITH_PRIROREL_VERSION_X {
            get {
                return ResourceManager.GetString("THIS_VERSION_OF_X_IS_NOT_COMPATIBLE_WITH_PRIROREL_VERSION_X", resourceCulture);
            }
        }
        
        public static string THIS_WILL_BEGIN_A_NEW_LABOR {
            get {
                return ResourceManager.GetString("THIS_WILL_BEGIN_A_NEW_LABOR", resourceCulture);
            }
        }
        
        public static string THIS_WILL_OVERRIDE_THE_CURRENT_ARRIVAL_AND_DEPARTURE_TIME {
            get {
                return ResourceManager.GetString("THIS_WILL_OVERRIDE_THE_CURRENT_ARRIVAL_AND_DEPARTURE_TIME", resourceCulture);
            }
        }
        
        public static string THIS_WILL_OVERRIDE_THE_CURRENT_ARRIVAL_TIME {
            get {
                return ResourceManager.GetString("THIS_WILL_OVERRIDE_THE_CURRENT_ARRIVAL_TIME", resourceCulture);
            }
        }
        
        public static string THIS_WILL_OVERRIDE_THE_CURRENT_DEPARTURE_TIME {
            get {
                return ResourceManager.GetString("THIS_WILL_OVERRIDE_THE_CURRENT_DEPARTURE_TIME", resourceCulture);
            }
        }
        
        public static string THIS_WILL_REMOVE_ALL_APPLICATIONS_HELD_LOCALLY {
            get {
                return ResourceManager.GetString("THIS_WILL_REMOVE_ALL_APPLICATIONS_HELD_LOCALLY", resourceCulture);
            }
        }
        
        public static string THIS_WILL_REMOVE_ALL_CALLS_HELD_LOCALLY {
            get {
                return ResourceManager.GetString("THIS_WILL_REMOVE_ALL_CALLS_HELD_LOCALLY", resourceCulture);
            }
        }
        
        public static string TIME_CARD {
            get {
                return ResourceManager.GetString("TIME_CARD", resourceCulture);
            }
        }
        
        public static string TIME_CARD_DAY {
            get {
                return ResourceManager.GetString("TIME_CARD_DAY", resourceCulture);
            }
        }
        
        public static string TIME_CARD_DAY_ENTRY {
            get {
                return ResourceManager.GetString("TIME_CARD_DAY_ENTRY", resourceCulture);
            }
        }
        
        public static string TIME_ENTRIES_CANNOT_SPAN_MULTIPLE_DAYS {
            get {
                return ResourceManager.GetString("TIME_ENTRIES_CANNOT_SPAN_MULTIPLE_DAYS", resourceCulture);
            }
        }
        
        public static string TIME_ENTRY {
            get {
                return ResourceManager.GetString("TIME_ENTRY", resourceCulture);
            }
        }
        
        public static string TIME_IN {
            get {
                return ResourceManager.GetString("TIME_IN", resourceCulture);
            }
        }
        
        public static string TIME_OUT {
            get {
                return ResourceManager.GetString("TIME_OUT", resourceCulture);
            }
        }
        
        public static string TIME_SUMMARY {
            get {
                return ResourceManager.GetString("TIME_SUMMARY", resourceCulture);
            }
        }
        
        public static string TIMECARD_SUMMARY {
            get {
                return ResourceManager.GetString("TIMECARD_SUMMARY", resourceCulture);
            }
        }
        
        public static string TO {
            get {
                return ResourceManager.GetString("TO", resourceCulture);
            }
        }
        
        public static string TO_BE_DETERMINED_ABBREVIATION {
            get {
                return ResourceManager.GetString("TO_BE_DETERMINED_ABBREVIATION", resourceCulture);
            }
        }
        
        public static string TODAY {
            get {
                return ResourceManager.GetString("TODAY", resourceCulture);
            }
        }
        
        public static string TODAY_NOT_INCLUDED_IN_SELECTED_TIME_CARD_DATES {
            get {
                return ResourceManager.GetString("TODAY_NOT_INCLUDED_IN_SELECTED_TIME_CARD_DATES", resourceCulture);
            }
        }
        
        public static string TOOLS {
            get {
                return ResourceManager.GetString("TOOLS", resourceCulture);
            }
        }
        
        public static string TOTAL {
            get {
                return ResourceManager.GetString("TOTAL", resourceCulture);
            }
        }
        
        public static string TOTAL_HOURS {
            get {
                return ResourceManager.GetString("TOTAL_HOURS", resourceCulture);
            }
        }
        
        public static string TRADEMARK_MESSAGE {
            get {
                return ResourceManager.GetString("TRADEMARK_MESSAGE", resourceCulture);
            }
        }
        
        public static string TRANSFER {
            get {
                return ResourceManager.GetString("TRANSFER", resourceCulture);
            }
        }
        
        public static string TRANSFER_ORDER_SPECIFIED_NOT_FOUND_NO_INFO_IS_KNOWN {
            get {
                return ResourceManager.GetString("TRANSFER_ORDER_SPECIFIED_NOT_FOUND_NO_INFO_IS_KNOWN", resourceCulture);
            }
        }
        
        public static string TRANSFERS {
            get {
                return ResourceManager.GetString("TRANSFERS", resourceCulture);
            }
        }
        
        public static string TRAVEL {
            get {
                return ResourceManager.GetString("TRAVEL", resourceCulture);
            }
        }
        
        public static string TRAVEL_HOURS {
            get {
                return ResourceManager.GetString("TRAVEL_HOURS", resourceCulture);
            }
        }
        
        public static string TRY_AGAIN_OR_SELECT_ERRORS_TO_SKIP {
            get {
                return ResourceManager.GetString("TRY_AGAIN_OR_SELECT_ERRORS_TO_SKIP", resourceCulture);
            }
        }
        
        public static string TYPE {
            get {
                return ResourceManager.GetString("TYPE", resourceCulture);
            }
        }
        
        public static string UNABLE_TO_DISPATCH {
            get {
                return ResourceManager.GetString("UNABLE_TO_DISPATCH", resourceCulture);
            }
        }
        
        public static string UNABLE_TO_GET_LAST_ODOMETER_FROM_SERVER {
            get {
                return ResourceManager.GetString("UNABLE_TO_GET_LAST_ODOMETER_FROM_SERVER", resourceCulture);
            }
        }
        
        public static string UNABLE_TO_LOOK_UP_DETAILS_FOR_USER_X {
            get {
                return ResourceManager.GetString("UNABLE_TO_LOOK_UP_DETAILS_FOR_USER_X", resourceCulture);
            }
        }
        
        public static string UNABLE_TO_OPEN_DATABASE_CONNECTION {
            get {
                return ResourceManager.GetString("UNABLE_TO_OPEN_DATABASE_CONNECTION", resourceCulture);
            }
        }
        
        public static string UNABLE_TO_SET_ENDING_TRAVEL_TIME_BECAUSE_IT_IS_LATER_THAN_THE_DEPARTURE_TIME_FOR_THE_CALL_LABOR_RECORD_YOU_ARE_EDITING {
            get {
                return ResourceManager.GetString("UNABLE_TO_SET_ENDING_TRAVEL_TIME_BECAUSE_IT_IS_LATER_THAN_THE_DEPARTUR" +
                        "E_TIME_FOR_THE_CALL_LABOR_RECORD_YOU_ARE_EDITING", resourceCulture);
            }
        }
        
        public static string UNABLE_TO_SET_STARTING_WORK_TIME_BECAUSE_IT_IS_EARLIER_THAN_THE_DISPATCH_TIME_FOR_THE_CALL_LABOR_RECORD_YOU_ARE_EDITING {
            get {
                return ResourceManager.GetString("UNABLE_TO_SET_STARTING_WORK_TIME_BECAUSE_IT_IS_EARLIER_THAN_THE_DISPA" +
                        "TCH_TIME_FOR_THE_CALL_LABOR_RECORD_YOU_ARE_EDITING", resourceCulture);
            }
        }
        
        public static string UNAUTHORIZED {
            get {
                return ResourceManager.GetString("UNAUTHORIZED", resourceCulture);
            }
        }
        
        public static string UNAVAILABLE {
            get {
                return ResourceManager.GetString("UNAVAILABLE", resourceCulture);
            }
        }
        
        public static string UNAVAILABLE_TIMES_CANT_BE_DELETED {
            get {
                return ResourceManager.GetString("UNAVAILABLE_TIMES_CANT_BE_DELETED", resourceCulture);
            }
        }
        
        public static string UNDISPATCH {
            get {
                return ResourceManager.GetString("UNDISPATCH", resourceCulture);
            }
        }
        
        public static string UNKNOWN {
            get {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }
        
        public static string UNKNOWN_EQUIPMENT_ITEM {
            get {
                return ResourceManager.GetString("UNKNOWN_EQUIPMENT_ITEM", resourceCulture);
            }
        }
        
        public static string UNKNOWN_MATERIAL {
            get {
                return ResourceManager.GetString("UNKNOWN_MATERIAL", resourceCulture);
            }
        }
        
        public static string UNKNOWN_PART {
            get {
                return ResourceManager.GetString("UNKNOWN_PART", resourceCulture);
            }
        }
        
        public static string UNPAID {
            get {
                return ResourceManager.GetString("UNPAID", resourceCulture);
            }
        }
        
        public static string UNPAID_HOURS {
            get {
                return ResourceManager.GetString("UNPAID_HOURS", resourceCulture);
            }
        }
        
        public static string UNSCHEDULE {
            get {
                return ResourceManager.GetString("UNSCHEDULE", resourceCulture);
            }
        }
        
        public static string UPDATE {
            get {
                return ResourceManager.GetString("UPDATE", resourceCulture);
            }
        }
        
        public static string UPDATE_COMPLETE {
            get {
                return ResourceManager.GetString("UPDATE_COMPLETE", resourceCulture);
            }
        }
        
        public static string UPDATER {
            get {
                return ResourceManager.GetString("UPDATER", resourceCulture);
            }
        }
        
        public static string UPLOAD {
            get {
                return ResourceManager.GetString("UPLOAD", resourceCulture);
            }
        }
        
        public static string USE_STANDARD_ADJUSTMENT {
            get {
                return ResourceManager.GetString("USE_STANDARD_ADJUSTMENT", resourceCulture);
            }
        }
        
        public static string USED {
            get {
                return ResourceManager.GetString("USED", resourceCulture);
            }
        }
        
        public static string USER {
            get {
                return ResourceManager.GetString("USER", resourceCulture);
            }
        }
        
        public static string USER_DATA {
            get {
                return ResourceManager.GetString("USER_DATA", resourceCulture);
            }
        }
        
        public static string USER_NOT_SET_WITH_SQUARE_BRACES {
            get {
                return ResourceManager.GetString("USER_NOT_SET_WITH_SQUARE_BRACES", resourceCulture);
            }
        }
        
        public static string USER_X_USING_RTSYNC_DEVICE_SWITCH_TO_LIVE {
            get {
                return ResourceManager.GetString("USER_X_USING_RTSYNC_DEVICE_SWITCH_TO_LIVE", resourceCulture);
            }
        }
        
        public static string USER_X_USING_RTSYNC_DEVICE_USE_DIFFERENT_DEVICE {
            get {
                return ResourceManager.GetString("USER_X_USING_RTSYNC_DEVICE_USE_DIFFERENT_DEVICE", resourceCulture);
            }
        }
        
        public static string USER_X_USING_RTSYNC_DIFFERENT_COMPANY {
            get {
                return ResourceManager.GetString("USER_X_USING_RTSYNC_DIFFERENT_COMPANY", resourceCulture);
            }
        }
        
        public static string USERIDS_IS_REQUIRED_AND_WAS_NOT_SUPPLIED {
            get {
                return ResourceManager.GetString("USERIDS_IS_REQUIRED_AND_WAS_NOT_SUPPLIED", resourceCulture);
            }
        }
        
        public static string VIEW {
            get {
                return ResourceManager.GetString("VIEW", resourceCulture);
            }
        }
        
        public static string WAITING_ON_RESPONSE_FROM_SERVER {
            get {
                return ResourceManager.GetString("WAITING_ON_RESPONSE_FROM_SERVER", resourceCulture);
            }
        }
        
        public static string WAREHOUSE {
            get {
                return ResourceManager.GetString("WAREHOUSE", resourceCulture);
            }
        }
        
        public static string WAREHOUSE_DESC {
            get {
                return ResourceManager.GetString("WAREHOUSE_DESC", resourceCulture);
            }
        }
        
        public static string WAREHOUSE_TRANFER {
            get {
                return ResourceManager.GetString("WAREHOUSE_TRANFER", resourceCulture);
            }
        }
        
        public static string WARNING {
            get {
                return ResourceManager.GetString("WARNING", resourceCulture);
            }
        }
        
        public static string WARNING_NEWLINE_NEWLINE {
            get {
                return ResourceManager.GetString("WARNING_NEWLINE_NEWLINE", resourceCulture);
            }
        }
        
        public static string WARNING_THE_QUANTITY_REQUESTED_OF_ITEM_NOT_IN_YOUR_STOCK_THIS_WILL_OVER_ALLOCATE_INVENTORY {
            get {
                return ResourceManager.GetString("WARNING_THE_QUANTITY_REQUESTED_OF_ITEM_NOT_IN_YOUR_STOCK_THIS_WILL_OV" +
                        "ER_ALLOCATE_INVENTORY", resourceCulture);
            }
        }
        
        public static string WARRANTY_DATE {
            get {
                return ResourceManager.GetString("WARRANTY_DATE", resourceCulture);
            }
        }
        
        public static string WEBSITE {
            get {
                return ResourceManager.GetString("WEBSITE", resourceCulture);
            }
        }
        
        public static string WORK_ORDER {
            get {
                return ResourceManager.GetString("WORK_ORDER", resourceCulture);
            }
        }
        
        public static string WORK_ORDER_NOTES {
            get {
                return ResourceManager.GetString("WORK_ORDER_NOTES", resourceCulture);
            }
        }
        
        public static string WOULD_YOU_LIKE_TO_PROCEED {
            get {
                return ResourceManager.GetString("WOULD_YOU_LIKE_TO_PROCEED", resourceCulture);
            }
        }
        
        public static string X_AVAILABLE {
            get {
                return ResourceManager.GetString("X_AVAILABLE", resourceCulture);
            }
        }
        
        public static string X_CAN_CONTAIN_ONLY_DIGITS {
            get {
                return ResourceManager.GetString("X_CAN_CONTAIN_ONLY_DIGITS", resourceCulture);
            }
        }
        
        public static string X_CANNOT_EXCEED_Y_CHARACTERS {
            get {
                return ResourceManager.GetString("X_CANNOT_EXCEED_Y_CHARACTERS", resourceCulture);
            }
        }
        
        public static string X_COULD_NOT_BE_LOADED {
            get {
                return ResourceManager.GetString("X_COULD_NOT_BE_LOADED", resourceCulture);
            }
        }
        
        public static string X_HISTORY_COULD_NOT_BE_DOWNLOADED_AT_THIS_TIME {
            get {
                return ResourceManager.GetString("X_HISTORY_COULD_NOT_BE_DOWNLOADED_AT_THIS_TIME", resourceCulture);
            }
        }
        
        public static string X_OF_Y_CHARACTERS {
            get {
                return ResourceManager.GetString("X_OF_Y_CHARACTERS", resourceCulture);
            }
        }
        
        public static string YES {
            get {
                return ResourceManager.GetString("YES", resourceCulture);
            }
        }
        
        public static string YOU_ARE_ALREADY_DISPATCHED_TO_CALL {
            get {
                return ResourceManager.GetString("YOU_ARE_ALREADY_DISPATCHED_TO_CALL", resourceCulture);
            }
        }
        
        public static string YOU_ARE_ALREADY_ON_THE_FIRST_DAY_OF_THE_PAY {
            get {
                return ResourceManager.GetString("YOU_ARE_ALREADY_ON_THE_FIRST_DAY_OF_THE_PAY", resourceCulture);
            }
        }
        
        public static string YOU_ARE_ALREADY_ON_THE_LAST_DAY_OF_THE_PAY {
            get {
                return ResourceManager.GetString("YOU_ARE_ALREADY_ON_THE_LAST_DAY_OF_THE_PAY", resourceCulture);
            }
        }
        
        public static string YOU_ARE_CURRENTLY_DISPATCHED_TO_CALL {
            get {
                return ResourceManager.GetString("YOU_ARE_CURRENTLY_DISPATCHED_TO_CALL", resourceCulture);
            }
        }
        
        public static string YOU_ARE_NOT_CURRENTLY_DISPATCHED_TO_THE_SPECIFIED_CALL {
            get {
                return ResourceManager.GetString("YOU_ARE_NOT_CURRENTLY_DISPATCHED_TO_THE_SPECIFIED_CALL", resourceCulture);
            }
        }
        
        public static string YOU_CANT_SPECIFY_A_TIMECARD_ENTRY_THAT_SPANS_MULTIPLE_DAYS {
            get {
                return ResourceManager.GetString("YOU_CANT_SPECIFY_A_TIMECARD_ENTRY_THAT_SPANS_MULTIPLE_DAYS", resourceCulture);
            }
        }
        
        public static string YOU_DO_NOT_HAVE_RIGHTS_TO_EDIT_MATERIALS_FROM_THE_SPECIFIED_SOURCE_BIN {
            get {
                return ResourceManager.GetString("YOU_DO_NOT_HAVE_RIGHTS_TO_EDIT_MATERIALS_FROM_THE_SPECIFIED_SOURCE_BIN", resourceCulture);
            }
        }
        
        public static string YOU_HAVE_ALREADY_RECORDE_THIS_REPAIR_CODE {
            get {
                return ResourceManager.GetString("YOU_HAVE_ALREADY_RECORDE_THIS_REPAIR_CODE", resourceCulture);
            }
        }
        
        public static string YOU_HAVE_ALREADY_RECORDED_THIS_PROBLEM_CODE {
            get {
                return ResourceManager.GetString("YOU_HAVE_ALREADY_RECORDED_THIS_PROBLEM_CODE", resourceCulture);
            }
        }
        
        public static string YOU_HAVE_X_PENDING_PART_TRANSFER_REQUESTS {
            get {
                return ResourceManager.GetString("YOU_HAVE_X_PENDING_PART_TRANSFER_REQUESTS", resourceCulture);
            }
        }
        
        public static string YOU_MUST_SELECT_AN_ACTIVITY_CODE {
            get {
                return ResourceManager.GetString("YOU_MUST_SELECT_AN_ACTIVITY_CODE", resourceCulture);
            }
        }
        
        public static string YOU_MUST_SELECT_AN_ITEM_TO_REMOVE {
            get {
                return ResourceManager.GetString("YOU_MUST_SELECT_AN_ITEM_TO_REMOVE", resourceCulture);
            }
        }
        
        public static string YOU_MUST_SPECIFY_A_VALID_TIME_SPAN_CURRENTLY_YOUR_END_TIME_IS_BEFORE_YOUR_START_TIME {
            get {
                return ResourceManager.GetString("YOU_MUST_SPECIFY_A_VALID_TIME_SPAN_CURRENTLY_YOUR_END_TIME_IS_BEFORE_" +
                        "YOUR_START_TIME", resourceCulture);
            }
        }
        
        public static string YOU_STILL_HAVE_UNREPORTED_TIME_IN_THIS_PAY_PERIOD_FOUND_MISSING_ENTRY_ON_CURRENTPROCESSINGDAY {
            get {
                return ResourceManager.GetString("YOU_STILL_HAVE_UNREPORTED_TIME_IN_THIS_PAY_PERIOD_FOUND_MISSING_ENTRY" +
                        "_ON_CURRENTPROCESSINGDAY", resourceCulture);
            }
        }
        
        public static string YOU_STILL_HAVE_UNRESOLVED_CONFLICTS_IN_THIS_PAY_PERIOD_FOUND_CONFLICT_ON_CURRENTPROCESSINGDAY {
            get {
                return ResourceManager.GetString("YOU_STILL_HAVE_UNRESOLVED_CONFLICTS_IN_THIS_PAY_PERIOD_FOUND_CONFLICT" +
                        "_ON_CURRENTPROCESSINGDAY", resourceCulture);
            }
        }
        
        public static string YOU_WILL_NOT_BE_ABLE_TO_VIEW_APPLICATION_DATA_UNTIL_YOU_CONNECT_TO_THE_SERVER_DO_YOU_WANT_TO_CONTINUE {
            get {
                return ResourceManager.GetString("YOU_WILL_NOT_BE_ABLE_TO_VIEW_APPLICATION_DATA_UNTIL_YOU_CONNECT_TO_TH" +
                        "E_SERVER_DO_YOU_WANT_TO_CONTINUE", resourceCulture);
            }
        }
        
        public static string YOU_WILL_NOT_BE_ABLE_TO_VIEW_CALLS_UNTIL_YOU_CONNECT_TO_THE_SERVER_DO_YOU_WANT_TO_CONTINUE {
            get {
                return ResourceManager.GetString("YOU_WILL_NOT_BE_ABLE_TO_VIEW_CALLS_UNTIL_YOU_CONNECT_TO_THE_SERVER_DO" +
                        "_YOU_WANT_TO_CONTINUE", resourceCulture);
            }
        }
        
        public static string YOUR_LABOR_TIMES_ARE_NOT_ALL_IN_SEQUENCE {
            get {
                return ResourceManager.GetString("YOUR_LABOR_TIMES_ARE_NOT_ALL_IN_SEQUENCE", resourceCulture);
            }
        }
        
        public static string YOUR_USER_HAS_BEEN_LOCKED_OUT_OF_REMOTETECH_PLEASE_CONTACT_X_FOR_ASSISTANCE {
            get {
                return ResourceManager.GetString("YOUR_USER_HAS_BEEN_LOCKED_OUT_OF_REMOTETECH_PLEASE_CONTACT_X_FOR_ASSI" +
                        "STANCE", resourceCulture);
            }
        }
        
        public static string ZIP {
            get {
                return ResourceManager.GetString("ZIP", resourceCulture);
            }
        }
    }
}

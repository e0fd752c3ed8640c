/*
 * Answers product data requests by filling the contract's response types: one part's full product
 * record, parts changed since a timestamp, clearance parts, and product-part pairs. Every
 * operation takes the same first path. It opens a DB2 for i connection, runs a CL command through
 * QCMDEXC, calls a stored procedure with the request's id and password, and keeps the status text
 * that comes back. It then checks the request in a fixed order (credentials, then wsVersion, then
 * that status), and only for status "005" queries SQL Server tables keyed by item number or
 * primary category. No state is shared between calls, and each call opens and closes its own
 * connections.
 */
using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using IBM.Data.DB2.iSeries;

using PromoStandards.ProductDataService.Contract.v1;

namespace CustomerProductDataService
{
    /// <summary>
    /// Holds no fields, so every method is a self-contained request handler that reads its settings
    /// and connection strings anew on each call.
    /// </summary>
    public class CustomerProductDataService : PromoStandards.ProductDataService.Contract.v1.ProductDataService
    {
        /// <summary>
        /// Builds one Product that holds exactly one part, the requested partId. After the shared
        /// credential call it runs six queries on the part's item number: four on Product_Details,
        /// one on Packaging and one on the subcategory tables. The first query also decides whether
        /// the part exists. A missing partId gives error 125 and an unknown one gives 140.
        /// </summary>
        public GetProductResponse getProduct(GetProductRequest request)
        {
            // Receives the stored procedure's @STATUS output text, which the checks after the DB2
            // block compare against "100", "105" and "005".
            string Status = null;
            GetProductResponse resp = new GetProductResponse();
            // These error objects are built on every call whether or not one is used; at most one
            // ends up in resp.ErrorMessage, because the if-chain below takes a single branch.
            ErrorMessage ErrorMsg100 = new ErrorMessage { code = 100, description = "Customer ID not found" };
            ErrorMessage ErrorMsg105 = new ErrorMessage { code = 105, description = "Authentication Credentials failed" };
            ErrorMessage ErrorMsg110 = new ErrorMessage { code = 110, description = "Authentication Credentials required" };
            ErrorMessage ErrorMsg115 = new ErrorMessage { code = 115, description = "wsVersion not found" };
            ErrorMessage ErrorMsg125 = new ErrorMessage { code = 125, description = "Not Supported: partId is Required" };
            ErrorMessage ErrorMsg130 = new ErrorMessage { code = 130, description = "Product ID not found" };
            ErrorMessage ErrorMsg140 = new ErrorMessage { code = 140, description = "Part ID not found" };

            // Settings are read on every call; wcaLibrary qualifies the stored procedure name and
            // environment is passed as the CL command's parameter.
            string xaLibrary = ConfigurationManager.AppSettings["XALibrary"];
            string wcLibrary = ConfigurationManager.AppSettings["WCLibrary"];
            string wcaLibrary = ConfigurationManager.AppSettings["WCALibrary"];
            string environment = ConfigurationManager.AppSettings["Environment"];
            string linkServer = ConfigurationManager.AppSettings["LinkServer"];
            
            // Created here but opened inside the try, so the finally block can close it whether
            // the open, the CL command or the procedure call fails.
            iDB2Connection ConnDB2 = new iDB2Connection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["PROD_ConnectionString"].ConnectionString);

            iDB2Command cmdDB2 = null;
            string storedProcedure = null;

            try
            {

                ConnDB2.Open();
                // With a three-character environment setting this text is 29 characters long,
                // since the fixed text around the value is 26 characters.
                string completeCommand = "call QGPL/WASC000 Parm('" + environment + "')";

                // The length is taken before quotes are doubled, because QCMDEXC receives the
                // command as the SQL literal unescapes it, where each doubled quote counts once.
                int len = completeCommand.Length;
                // QCMDEXC takes the command text and its length as a decimal of 15 digits with 5
                // decimals; the format pads the length to that shape, so 29 becomes
                // 0000000029.00000. Single quotes inside the command are doubled so the whole text
                // stays one SQL string literal.
                string cmd = "CALL QSYS.QCMDEXC ('" + completeCommand.Replace("'", "''") + "', " + len.ToString("0000000000.00000") + ")";

                cmdDB2

                       = new iDB2Command(cmd);

                cmdDB2.Connection = ConnDB2;

                // Runs the CL command on the open connection before the procedure call reuses that
                // same connection.
                cmdDB2.ExecuteNonQuery();

                // Qualified by the library named in the WCALibrary setting, so a setting of LIBX
                // gives LIBX.PROMOUSERR.
                storedProcedure = wcaLibrary + ".PROMOUSERR";

                cmdDB2

           = new iDB2Command(storedProcedure);

                cmdDB2.Connection = ConnDB2;

                // With StoredProcedure the command text is taken as a procedure name rather than
                // as an SQL statement.
                cmdDB2.CommandType = CommandType.StoredProcedure;

                //Add parameters

                cmdDB2

                  .Parameters.Add("@CUSTOMER", iDB2DbType.iDB2Char, 20);

                // All three parameters are input/output, so the same parameter objects carry the
                // request values in and the procedure's values back out; customer and password are
                // CHAR(20), status CHAR(3).
                cmdDB2

                  .Parameters["@CUSTOMER"].Direction = ParameterDirection.InputOutput;

                // The procedure is called even when id or password is null, because the null
                // checks on them run only after this DB2 block.
                cmdDB2

                  .Parameters["@CUSTOMER"].Value = request.id;

                cmdDB2

  .Parameters.Add("@PASSWORD", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@PASSWORD"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@PASSWORD"].Value = request.password;

                cmdDB2

  .Parameters.Add("@STATUS", iDB2DbType.iDB2Char, 3);

                cmdDB2

                  .Parameters["@STATUS"].Direction = ParameterDirection.InputOutput;

                // The branches below act only on the exact texts "100", "105" and "005", so any
                // other returned text leaves the response with no error and no product.
                cmdDB2

                  .Parameters["@STATUS"].Value = "null";

                // Executes the procedure; the @STATUS value it leaves behind decides which branch
                // the response takes.
                cmdDB2

               .ExecuteNonQuery();

                // If any DB2 step throws, the exception is passed on and the caller gets a fault.
                Status = cmdDB2.Parameters["@STATUS"].Value.ToString();
            }
            catch (iDB2Exception)
            {
                // A bare throw passes on the provider's exception with its stack trace; exceptions
                // of other types propagate too, since there is no other catch, and the finally
                // still runs.
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the DB2 connection is released before any SQL
                // Server work starts.
                ConnDB2.Close();
            }

            // The first match wins: id and password both null gives 110, and an id with no
            // password gives 105 whatever status came back. A password with no id falls through to
            // the version check. For example, id "C1" with a null password yields 105 even if the
            // procedure returned "005".
            if (request.id == null && request.password == null)
                resp.ErrorMessage = ErrorMsg110;
            else
                if (request.id != null && request.password == null)
                    resp.ErrorMessage = ErrorMsg105;
                else
                    if (request.wsVersion != "1.0.0")
                        resp.ErrorMessage = ErrorMsg115;
                    else if (Status == "100")
                        resp.ErrorMessage = ErrorMsg100;
                    else if (Status == "105")
                        resp.ErrorMessage = ErrorMsg105;
                    else if (Status == "005")
                    {
                        // If Part ID Not Found
                        if (request.partId == null)
                        {
                            // partId is required on this path; this method has no lookup by
                            // productId alone.
                            resp.ErrorMessage = ErrorMsg125;
                        }
                        else
                        {
                            // ===================================== SQL Queries ==========================================
                            // PrimaryCategory, Status and LastUpdate Query------------------------------------------------
                            // Create connection strings for SQL 
                            string sqlConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SQLTest_ConnectionString"].ConnectionString;

                            // Declare string variables for SQL Query
                            string PrimaryCategory = null;  // Primary Category of PartID, Also used for CategoryID
                            string PartStatus = null;       // Status of PartID
                            string LastUpdate = null;       // Last Update of PartID

                            // Each SQL query below opens its own SqlConnection from the same
                            // connection string and closes it before the next one opens.
                            SqlConnection SQLconnection = new SqlConnection(sqlConn);
                            // The query keeps only the last matching row. If no row matches, all
                            // three values stay null and the part is reported as not found.
                            string SPHeader = "SELECT PrimaryCategory,Status,LastUpdate FROM [Brivodor_Prod].[dbo].[Product_Details]" + 
                                "WHERE ItemNumber = @partId";
                            SQLconnection.Open();
                            SqlCommand SQLcommand = new SqlCommand(SPHeader, SQLconnection);
                            // AddWithValue infers the type from the string, so the part id is sent
                            // as a Unicode string and compared to ItemNumber on the server.
                            SQLcommand.Parameters.AddWithValue("@partId", request.partId);
                            SqlDataReader SQLReader = SQLcommand.ExecuteReader();

                            while (SQLReader.Read())
                            {
                                // ToString on a database null gives an empty string, so a matching
                                // row with a null PrimaryCategory leaves it as "" rather than
                                // null, and the part still passes the not-found check.
                                PrimaryCategory = SQLReader[0].ToString();  // PrimaryCategory
                                PartStatus = SQLReader[1].ToString();       // Status
                                LastUpdate = SQLReader[2].ToString();       // LastUpdate
                            }
                            SQLReader.Close();
                            SQLconnection.Close();

                            // Only a null value means no row was read; this early return skips
                            // every later query.
                            if (PrimaryCategory == null)
                            {
                                resp.ErrorMessage = ErrorMsg140;
                                return resp;
                            }

                            // Product Name Query--------------------------------------------------------------------------
                            string ProductDescription = null, Description2 = null, Description3 = null, 
                                Name = null, SecondLevelDescription = null, ThirdLevelDescription = null;

                            // Reads the three description columns for the same item number; as in
                            // the first query, the last matching row wins.
                            SqlConnection SQLconnection1 = new SqlConnection(sqlConn);
                            string SPHeader1 = "SELECT ProductDescription,SecondLevelDescription,ThirdLevelDescription " + 
                                "FROM Brivodor_Prod.dbo.Product_Details " + "WHERE ItemNumber = @partId";
                            SQLconnection1.Open();
                            SqlCommand SQLcommand1 = new SqlCommand(SPHeader1, SQLconnection1);
                            SQLcommand1.Parameters.AddWithValue("@partId", request.partId);
                            SqlDataReader SQLReader1 = SQLcommand1.ExecuteReader();

                            while (SQLReader1.Read())
                            {
                                // Database nulls become "" here, which the blank checks below
                                // treat like missing text.
                                Name = SQLReader1[0].ToString();            // Name (ProductDescription)
                                SecondLevelDescription = SQLReader1[1].ToString();
                                ThirdLevelDescription = SQLReader1[2].ToString();
                            }

                            // Add Values to string if they are not blank, else leave string value as Null
                            if (Name != null && Name != "")
                            {
                                // ProductDescription is filled only from a non-blank name, but the
                                // descriptions assembled later use Name directly.
                                ProductDescription = Name;
                            }

                            if (SecondLevelDescription != null && SecondLevelDescription != "")
                            {
                                // The leading comma lets the pieces be joined by plain
                                // concatenation: name "Pen", second level "Blue" and a blank third
                                // level give "Pen,Blue".
                                Description2 = "," + SecondLevelDescription;
                            }

                            if (ThirdLevelDescription != null && ThirdLevelDescription != "")
                            {
                                // A blank third level leaves Description3 null, and concatenating
                                // null in C# adds nothing.
                                Description3 = "," + ThirdLevelDescription;
                            }
  

                            // The reader is closed before its connection, after the loop has
                            // copied every value it needs.
                            SQLReader1.Close();
                            SQLconnection1.Close();

                            // Material, ProductionTime, PrimaryProductOption  and ColorOptions1 Query--------------------
                            // for Product Options
                            string material = null, ProductionTime = null, 
                                PrimaryProductOptions = null, ColorOptions1 = null;

                            // Reads material, production time, primary option and color text; the
                            // later lead time, shape and color list all come from this one row.
                            SqlConnection SQLconnection2 = new SqlConnection(sqlConn);
                            string SPHeader2 = "SELECT Material,ProductionTime,PrimaryProductOption,ColorOptions1 " + 
                                "FROM Brivodor_Prod.dbo.Product_Details WHERE ItemNumber = @partId";
                            SQLconnection2.Open();
                            SqlCommand SQLcommand2 = new SqlCommand(SPHeader2, SQLconnection2);
                            SQLcommand2.Parameters.AddWithValue("@partId", request.partId);
                            SqlDataReader SQLReader2 = SQLcommand2.ExecuteReader();

                            while (SQLReader2.Read())
                            {
                                // The inner loop runs once per column. A row is taken if at least
                                // one of its four columns is non-blank, and the same four values
                                // are copied again for each non-blank column, which does not
                                // change the result. A row with every column blank is skipped, so
                                // the four strings stay null.
                                for (int i = 0; i < SQLReader2.FieldCount; i++)
                                {
                                    if (string.IsNullOrEmpty(SQLReader2[i].ToString()) != true)
                                    {
                                        material = SQLReader2[0].ToString();
                                        ProductionTime = SQLReader2[1].ToString();
                                        PrimaryProductOptions = SQLReader2[2].ToString();
                                        ColorOptions1 = SQLReader2[3].ToString();

                                        // Material is cut to its first 64 characters: a
                                        // 70-character value keeps characters 0 to 63, and one of
                                        // exactly 64 is kept whole.
                                        if (material.Length >= 64)
                                        {
                                            material = material.Substring(0, 64);
                                        }
                                    }
                                }
                            }

                            SQLReader2.Close();
                            SQLconnection2.Close();

                            // Default value if null
                            if (string.IsNullOrEmpty(ColorOptions1))
                            {
                                // Null, left when every option column is blank, gets it too.
                                ColorOptions1 = "Color: Request Options";
                            }

                            // Create Color: the colors follow the colon, or are the whole text if it has none
                            string[] arrColorAfter1 = ColorOptions1.Substring(ColorOptions1.IndexOf(':') + 1).Split(',');
                            // Only the first colon splits off the label, so later colons stay
                            // inside color names.
                            List<Color> arrColorList1 = new List<Color>();

                            foreach (string s in arrColorAfter1)
                            {
                                Color clr = new Color();
                                // Each comma-separated piece becomes one trimmed Color: "Color:
                                // Red, Navy Blue" gives Red and Navy Blue, and the default text
                                // gives the single color Request Options. A trailing comma yields
                                // an extra color with an empty name.
                                clr.colorName = s.Trim();
                                arrColorList1.Add(clr);
                            }

                            // Lead time is the first number of the production time: "10 days" and
                            // "10-12 days" give 10, and a blank production time gives 0.
                            string leadTimeText = (ProductionTime ?? "").Split(' ', '-')[0];
                            // int.Parse throws when the first word is not a whole number, so text
                            // such as "Ten days" fails the whole call. A leading space makes the
                            // first piece empty and so gives 0.
                            int leadTime = leadTimeText == "" ? 0 : int.Parse(leadTimeText);

                            // Packaging Query----------------------------------------------------------------------------
                            // Sample /*(ShippingPackage Array)*/
                            // Use of first index for default Pack Weight
                            string weightLB = null,PackQty1 = null,CartonSize1 = null,PackQty2 = null,
                                CartonSize2 = null,PackQty3 = null,CartonSize3 = null,PackQty4 = null,
                                CartonSize4 = null,PackQty5 = null,CartonSize5 = null,PackQty6 = null,
                                CartonSize6 = null,PackQty7 = null,CartonSize7 = null;

                            // Packaging comes from a separate table but uses the same item-number
                            // key; a row holds a unit weight and up to seven pack-quantity and
                            // carton-size pairs.
                            SqlConnection SQLconnection3 = new SqlConnection(sqlConn);
                            string SPHeader3 = "SELECT UnitWeight,PackQty1,CartonSize1,PackQty2,CartonSize2,"+
                                    "PackQty3,CartonSize3,PackQty4,CartonSize4,PackQty5,CartonSize5," + 
                                    "PackQty6,CartonSize6,PackQty7,CartonSize7" +
                                    " FROM [Brivodor_Prod].[dbo].[Packaging] WHERE ItemNumber = @partId";
                            SQLconnection3.Open();
                            SqlCommand SQLcommand3 = new SqlCommand(SPHeader3, SQLconnection3);
                            SQLcommand3.Parameters.AddWithValue("@partId", request.partId);
                            SqlDataReader SQLReader3 = SQLcommand3.ExecuteReader();

                            while (SQLReader3.Read())
                            {
                                // As with the options query, a row counts if any of its fifteen
                                // columns is non-blank, and then all fifteen are copied; the last
                                // such row wins.
                                for (int i = 0; i < SQLReader3.FieldCount; i++)
                                {
                                    if (string.IsNullOrEmpty(SQLReader3[i].ToString()) != true)
                                    {
                                        // A blank unit weight in a row that has other filled
                                        // columns becomes "", which the decimal.Parse below
                                        // rejects.
                                        weightLB = SQLReader3[0].ToString();

                                        PackQty1 = SQLReader3[1].ToString();
                                        CartonSize1= SQLReader3[2].ToString();
                                        PackQty2 = SQLReader3[3].ToString();
                                        CartonSize2 = SQLReader3[4].ToString();
                                        PackQty3 = SQLReader3[5].ToString();
                                        CartonSize3 = SQLReader3[6].ToString();
                                        PackQty4 = SQLReader3[7].ToString();
                                        CartonSize4 = SQLReader3[8].ToString();
                                        PackQty5 = SQLReader3[9].ToString();
                                        CartonSize5 = SQLReader3[10].ToString();
                                        PackQty6 = SQLReader3[11].ToString();
                                        CartonSize6 = SQLReader3[12].ToString();
                                        PackQty7 = SQLReader3[13].ToString();
                                        CartonSize7 = SQLReader3[14].ToString();
                                    }
                                }
                            }
                            SQLReader3.Close();
                            SQLconnection3.Close();

                            // Unit weight must be numeric when there is a packaging row. With none it
                            // is null, and no pack is emitted below.
                            decimal weightlbs = weightLB == null ? 0 : decimal.Parse(weightLB);

                            // Packs are added in slot order 1 to 7, so the array follows the
                            // column numbering and an empty slot leaves no gap.
                            List<ShippingPackage> arrShippingPackageList = new List<ShippingPackage>();

                            // A pack is emitted only when its quantity text is neither empty nor "0".
                            // Its carton size must then parse.
                            if (!string.IsNullOrEmpty(PackQty1) && PackQty1 != "0")
                            {
                                // For Dimension1 
                                string[] Dimension1 = CartonSize1.Split('x', 'X');

                                // Carton size is read as height, width and depth in that order,
                                // split on either case of x, so "12x10x8" gives height 12, width
                                // 10 and depth 8. decimal.Parse uses the server's current culture
                                // and allows surrounding spaces, so "12 x 10 x 8" also parses.
                                // Fewer than three pieces throws.
                                decimal height1 = decimal.Parse(Dimension1[0]);
                                decimal width1 = decimal.Parse(Dimension1[1]);
                                decimal depth1 = decimal.Parse(Dimension1[2]);
                                // The check above excludes only blank and the exact text "0", so
                                // "00" passes and gives a pack with quantity 0.
                                decimal quantity1 = decimal.Parse(PackQty1);

                                ShippingPackage ShippingPackage1 = new ShippingPackage();
                                ShippingPackage1.packageType = "Carton";
                                ShippingPackage1.description = "Pack Qty";
                                ShippingPackage1.quantity = quantity1;
                                ShippingPackage1.dimensionUom = dimensionUom.IN;
                                ShippingPackage1.depth = depth1;
                                ShippingPackage1.height = height1;
                                ShippingPackage1.width = width1;
                                ShippingPackage1.weightUom = weightUom.LB;
                                // Pack weight is unit weight times quantity: 0.05 lb per unit in a
                                // pack of 250 gives 12.5 lb.
                                ShippingPackage1.weight = weightlbs * quantity1;

                                arrShippingPackageList.Add(ShippingPackage1);
                            }

                            // Slots 2 to 7 repeat slot 1, each with its own quantity and
                            // carton-size columns and the same unit weight.
                            if (!string.IsNullOrEmpty(PackQty2) && PackQty2 != "0")
                            {
                                // For Dimension2
                                string[] Dimension2 = CartonSize2.Split('x', 'X');

                                decimal height2 = decimal.Parse(Dimension2[0]);
                                decimal width2 = decimal.Parse(Dimension2[1]);
                                decimal depth2 = decimal.Parse(Dimension2[2]);
                                decimal quantity2 = decimal.Parse(PackQty2);

                                ShippingPackage ShippingPackage2 = new ShippingPackage();
                                        ShippingPackage2.packageType = "Carton";
                                        ShippingPackage2.description = "Pack Qty";
                                        ShippingPackage2.quantity = quantity2;
                                        ShippingPackage2.dimensionUom = dimensionUom.IN;
                                        ShippingPackage2.depth = depth2;
                                        ShippingPackage2.height = height2;
                                        ShippingPackage2.width = width2;
                                        ShippingPackage2.weightUom = weightUom.LB;
                                        // The same unit weight is multiplied by this slot's
                                        // quantity, so 0.05 lb with 500 gives 25 lb.
                                        ShippingPackage2.weight = weightlbs * quantity2;

                                arrShippingPackageList.Add(ShippingPackage2);
                            }

                            if (!string.IsNullOrEmpty(PackQty3) && PackQty3 != "0")
                            {
                                // For Dimension3
                                string[] Dimension3 = CartonSize3.Split('x', 'X');

                                decimal height3 = decimal.Parse(Dimension3[0]);
                                decimal width3 = decimal.Parse(Dimension3[1]);
                                decimal depth3 = decimal.Parse(Dimension3[2]);
                                decimal quantity3 = decimal.Parse(PackQty3);

                                ShippingPackage ShippingPackage3 = new ShippingPackage();  
                                        ShippingPackage3.packageType = "Carton";
                                        ShippingPackage3.description = "Pack Qty";
                                        ShippingPackage3.quantity = quantity3;
                                        ShippingPackage3.dimensionUom = dimensionUom.IN;
                                        ShippingPackage3.depth = depth3;
                                        ShippingPackage3.height = height3;
                                        ShippingPackage3.width = width3;
                                        ShippingPackage3.weightUom = weightUom.LB;
                                        ShippingPackage3.weight = weightlbs * quantity3;

                                arrShippingPackageList.Add(ShippingPackage3);
                            }

                            // Slot 4 reads the eighth and ninth columns of the packaging row,
                            // indexes 7 and 8.
                            if (!string.IsNullOrEmpty(PackQty4) && PackQty4 != "0")
                            {
                                // For Dimension4 
                                string[] Dimension4 = CartonSize4.Split('x', 'X');

                                decimal height4 = decimal.Parse(Dimension4[0]);
                                decimal width4 = decimal.Parse(Dimension4[1]);
                                decimal depth4 = decimal.Parse(Dimension4[2]);
                                decimal quantity4 = decimal.Parse(PackQty4);

                                ShippingPackage ShippingPackage4 = new ShippingPackage();
                                        ShippingPackage4.packageType = "Carton";
                                        ShippingPackage4.description = "Pack Qty";
                                        ShippingPackage4.quantity = quantity4;
                                        ShippingPackage4.dimensionUom = dimensionUom.IN;
                                        ShippingPackage4.depth = depth4;
                                        ShippingPackage4.height = height4;
                                        ShippingPackage4.width = width4;
                                        ShippingPackage4.weightUom = weightUom.LB;
                                        ShippingPackage4.weight = weightlbs * quantity4;

                                arrShippingPackageList.Add(ShippingPackage4);
                            }

                            // Slot 5 reads indexes 9 and 10 of the packaging row.
                            if (!string.IsNullOrEmpty(PackQty5) && PackQty5 != "0")
                            {
                                // For Dimension5
                                string[] Dimension5 = CartonSize5.Split('x', 'X');

                                decimal height5 = decimal.Parse(Dimension5[0]);
                                decimal width5 = decimal.Parse(Dimension5[1]);
                                decimal depth5 = decimal.Parse(Dimension5[2]);
                                decimal quantity5 = decimal.Parse(PackQty5);

                                ShippingPackage ShippingPackage5 = new ShippingPackage();
                                        ShippingPackage5.packageType = "Carton";
                                        ShippingPackage5.description = "Pack Qty";
                                        ShippingPackage5.quantity = quantity5;
                                        ShippingPackage5.dimensionUom = dimensionUom.IN;
                                        ShippingPackage5.depth = depth5;
                                        ShippingPackage5.height = height5;
                                        ShippingPackage5.width = width5;
                                        ShippingPackage5.weightUom = weightUom.LB;
                                        ShippingPackage5.weight = weightlbs * quantity5;

                                arrShippingPackageList.Add(ShippingPackage5);
                            }

                            // Slot 6 reads indexes 11 and 12 of the packaging row.
                            if (!string.IsNullOrEmpty(PackQty6) && PackQty6 != "0")
                            {
                                // For Dimension6
                                string[] Dimension6 = CartonSize6.Split('x', 'X');

                                decimal height6 = decimal.Parse(Dimension6[0]);
                                decimal width6 = decimal.Parse(Dimension6[1]);
                                decimal depth6 = decimal.Parse(Dimension6[2]);
                                decimal quantity6 = decimal.Parse(PackQty6);

                                ShippingPackage ShippingPackage6 = new ShippingPackage();
                                        ShippingPackage6.packageType = "Carton";
                                        ShippingPackage6.description = "Pack Qty";
                                        ShippingPackage6.quantity = quantity6;
                                        ShippingPackage6.dimensionUom = dimensionUom.IN;
                                        ShippingPackage6.depth = depth6;
                                        ShippingPackage6.height = height6;
                                        ShippingPackage6.width = width6;
                                        ShippingPackage6.weightUom = weightUom.LB;
                                        ShippingPackage6.weight = weightlbs * quantity6;

                                arrShippingPackageList.Add(ShippingPackage6);
                            }

                            if (!string.IsNullOrEmpty(PackQty7) && PackQty7 != "0")
                            {
                                // For Dimension7
                                string[] Dimension7 = CartonSize7.Split('x', 'X');

                                // The seventh slot's carton size comes from the last column of the
                                // packaging row, index 14.
                                decimal height7 = decimal.Parse(Dimension7[0]);
                                decimal width7 = decimal.Parse(Dimension7[1]);
                                decimal depth7 = decimal.Parse(Dimension7[2]);
                                decimal quantity7 = decimal.Parse(PackQty7);

                                ShippingPackage ShippingPackage7 = new ShippingPackage();
                                        ShippingPackage7.packageType = "Carton";
                                        ShippingPackage7.description = "Pack Qty";
                                        ShippingPackage7.quantity = quantity7;
                                        ShippingPackage7.dimensionUom = dimensionUom.IN;
                                        ShippingPackage7.depth = depth7;
                                        ShippingPackage7.height = height7;
                                        ShippingPackage7.width = width7;
                                        ShippingPackage7.weightUom = weightUom.LB;
                                        ShippingPackage7.weight = weightlbs * quantity7;

                                // After this the list holds between zero and seven packs, one for
                                // each filled slot.
                                arrShippingPackageList.Add(ShippingPackage7);
                            }

                            // Product Product Part Query-------------------------------------------------------------------
                            ProductProductPart ProductProductParts = new ProductProductPart();
                            // The part repeats the requested partId rather than an ItemNumber read
                            // back; the queries filtered on that value, so they match.
                            ProductProductParts.partId = request.partId;
                            // Built the same way as the product description below, so both read
                            // like "Pen,Blue".
                            ProductProductParts.description = Name + Description2 + Description3;
                            // Country of origin is fixed and not read from any table.
                            ProductProductParts.countryOfOrigin = countryOfOrigin.US;

                            // Closeout status
                            if (PartStatus == "Clearance")
                            {
                                // The match is exact and case-sensitive: only the text "Clearance"
                                // marks a closeout, the same text that getProductCloseOut's query
                                // filters on.
                                ProductProductParts.isCloseout = true;
                            }
                            // Active status
                            else
                                ProductProductParts.isCloseout = false;
                            // These four flags have the same value for every part.
                            ProductProductParts.isCaution = false;
                            ProductProductParts.isOnDemand = true;
                            ProductProductParts.isHazmat = false;
                            ProductProductParts.isRushService = false;

                            // primaryMaterial is set only when non-blank; otherwise it keeps the
                            // contract object's default.
                            if (material != null && material != "")
                            {
                                ProductProductParts.primaryMaterial = material;
                            }

                            // shape takes the primary option text as read, which is null when no
                            // options row was taken.
                            ProductProductParts.shape = PrimaryProductOptions;
                            // leadTime is the first number parsed from ProductionTime above, or 0.
                            ProductProductParts.leadTime = leadTime;

                            // ColorArray always has at least one entry, since the default text
                            // guarantees something to split.
                            ProductProductParts.ColorArray = arrColorList1.ToArray();
                            // ShippingPackageArray can be empty when no pack slot is filled.
                            ProductProductParts.ShippingPackageArray = arrShippingPackageList.ToArray();

                            // The product carries exactly one part, the requested one.
                            ProductProductPart[] arrProductProductParts = { ProductProductParts };

                            // Product Query--------------------------------------------------------------------------------
                            // for Keyword and Category
                            SqlConnection SQLconnection4 = new SqlConnection(sqlConn);
                            // Nested IN subqueries find the subcategory names whose category's
                            // Name equals the part's PrimaryCategory; if several category rows
                            // share that name, the subcategories of each are returned.
                            string SPHeader4 = " SELECT Name FROM [Brivodor_Prod].[dbo].[Product_SubCategories]" +
                                " WHERE CategoryID IN (SELECT ID FROM [Brivodor_Prod].[dbo].[Product_Categories]" +
                                "WHERE Name IN(SELECT PrimaryCategory FROM [Brivodor_Prod].[dbo].[Product_Details]" +
                                "WHERE ItemNumber = @partId))";
                            SQLconnection4.Open();
                            SqlCommand SQLcommand4 = new SqlCommand(SPHeader4, SQLconnection4);
                            SQLcommand4.Parameters.AddWithValue("@partId", request.partId);
                            SqlDataReader SQLReader4 = SQLcommand4.ExecuteReader();

                            // Zero matches give an empty category array, not a null one.
                            List<ProductCategory> arrProductCategoryList = new List<ProductCategory>();

                            while (SQLReader4.Read())
                            {
                                // A database null name leaves the subcategory out.
                                string category = SQLReader4["Name"] as string;
                                ProductCategory ProductCategory1 = new ProductCategory();
                                // Each entry repeats the primary category and differs only in
                                // subCategory, so subcategories A and B give two entries.
                                ProductCategory1.category = PrimaryCategory;
                                ProductCategory1.subCategory = category;
                                arrProductCategoryList.Add(ProductCategory1);
                            }
                            SQLReader4.Close();
                            SQLconnection4.Close();

                            ProductKeyword ProductKeyword1 = new ProductKeyword();
                            // The product gets exactly one keyword, and its text is the primary
                            // category.
                            ProductKeyword1.keyword = PrimaryCategory;
                            ProductKeyword[] arrProductKeywords = { ProductKeyword1 };

                            // Marketing Point Query------------------------------------------------------------------------
                            // for Feature Description
                            string DescriptionType = null;

                            SqlConnection SQLconnection5 = new SqlConnection(sqlConn);
                            // Nine columns are read, and each non-blank one becomes a marketing
                            // point named after its column.
                            string SPHeader5 = "SELECT Specifications,Misc1,Misc2,Misc3,Misc4,ProductionTime," + 
                                "Packaging,ShippingSpecifications,SafetySpecifications" + 
                                " FROM Brivodor_Prod.dbo.Product_Details WHERE ItemNumber = @partId";
                            SQLconnection5.Open();
                            SqlCommand SQLcommand5 = new SqlCommand(SPHeader5, SQLconnection5);
                            SQLcommand5.Parameters.AddWithValue("@partId", request.partId);
                            SqlDataReader SQLReader5 = SQLcommand5.ExecuteReader();

                            // Sized by the column count, so the array always has nine slots that
                            // keep their column positions; a slot stays null when its column is
                            // blank.
                            ProductMarketingPoint[] arrProductMarketingPoint = 
                                new ProductMarketingPoint[SQLReader5.FieldCount];

                            while (SQLReader5.Read())
                            {
                                for (int i = 0; i < SQLReader5.FieldCount; i++)
                                {
                                    // GetName returns the column name, such as "Specifications"
                                    // for column 0, and that name becomes the point type.
                                    DescriptionType = SQLReader5.GetName(i);

                                    if (string.IsNullOrEmpty(SQLReader5[i].ToString()) != true)
                                    {
                                        ProductMarketingPoint newProductMarketingPoint = new ProductMarketingPoint();
                                        newProductMarketingPoint.pointType = DescriptionType;
                                        newProductMarketingPoint.pointCopy = SQLReader5[i].ToString();

                                        // Writing by column index means a later row overwrites a
                                        // slot only where its own value is non-blank; with no row,
                                        // all nine slots stay null.
                                        arrProductMarketingPoint[i] = newProductMarketingPoint;
                                    }
                                }
                            }
                            SQLReader5.Close();
                            SQLconnection5.Close();

                            // Product finish------------------------------------------------------
                            Product p = new Product();
                            // The product id is the primary category, so every part in a category
                            // reports the same productId; getProductSellable's productId lookup
                            // matches on that same column.
                            p.productId = PrimaryCategory;
                            // Product name and brand are fixed strings, the same for every
                            // product.
                            p.productName = "IxdaRix Promotional Products";
                            // Same text as the part description set above.
                            p.description = Name + Description2 + Description3;
                            p.ProductMarketingPointArray = arrProductMarketingPoint;
                            p.ProductKeywordArray = arrProductKeywords;
                            p.productBrand = "IxdaRix";
                            p.export = true;    // Export to customer?
                            // Converted from the subcategory list, so it is empty rather than null
                            // when nothing matched.
                            p.ProductCategoryArray = arrProductCategoryList.ToArray();

                            // Closeout status
                            if (PartStatus == "Clearance")
                            {
                                // Uses the same exact "Clearance" test as the part, so product and
                                // part always agree.
                                p.isCloseout = true;
                            }
                                // Active status
                            else
                                p.isCloseout = false;

                            // lineName repeats the primary category as well.
                            p.lineName = PrimaryCategory;
                            p.isCaution = false;
                            // LastUpdate is the database value's string form, parsed back with the
                            // current culture; ToUniversalTime treats the parsed value's
                            // unspecified kind as local time. A database null LastUpdate becomes
                            // "", which Convert.ToDateTime rejects with an exception.
                            p.lastChangeDate = Convert.ToDateTime(LastUpdate).ToUniversalTime();
                            p.ProductPartArray = arrProductProductParts;

                            // The product is attached only on this path; the error branches return
                            // resp with ErrorMessage set and Product unset.
                            resp.Product = p;
                        }
                    }

            // Every path that does not throw returns here, except the not-found return above.
            return resp;
        }


        /// <summary>
        /// Lists parts last updated at or after the given timestamp, ordered by primary
        /// category. The credentials and error order are the same as in getProduct.
        /// </summary>
        public GetProductDateModifiedResponse getProductDateModified(GetProductDateModifiedRequest request)
        {
            // Uses the same DB2 credential call and check order as getProduct; on status "005" it
            // needs no ids, only the timestamp.
            GetProductDateModifiedResponse resp = new GetProductDateModifiedResponse();
            ErrorMessage ErrorMsg100 = new ErrorMessage { code = 100, description = "Customer ID not found" };
            ErrorMessage ErrorMsg105 = new ErrorMessage { code = 105, description = "Authentication Credentials failed" };
            ErrorMessage ErrorMsg110 = new ErrorMessage { code = 110, description = "Authentication Credentials required" };
            ErrorMessage ErrorMsg115 = new ErrorMessage { code = 115, description = "wsVersion not found" };

            string xaLibrary = ConfigurationManager.AppSettings["XALibrary"];
            string wcLibrary = ConfigurationManager.AppSettings["WCLibrary"];
            string wcaLibrary = ConfigurationManager.AppSettings["WCALibrary"];
            string environment = ConfigurationManager.AppSettings["Environment"];
            string linkServer = ConfigurationManager.AppSettings["LinkServer"];

            // Set from the @STATUS output of the procedure call, just as in getProduct.
            string Status = null;

            // Both lists are filled together from each row, so index i of both belongs to the same
            // database row.
            ArrayList arrListPartID = new ArrayList();
            ArrayList arrListCatID = new ArrayList();
            iDB2Connection ConnDB2 = new iDB2Connection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["PROD_ConnectionString"].ConnectionString);

            iDB2Command cmdDB2 = null;
            string storedProcedure = null;

            try
            {

                // Same CL command and credential procedure call as getProduct, with the same
                // length formatting and quote doubling.
                ConnDB2.Open();
                string completeCommand = "call QGPL/WASC000 Parm('" + environment + "')";

                int len = completeCommand.Length;
                string cmd = "CALL QSYS.QCMDEXC ('" + completeCommand.Replace("'", "''") + "', " + len.ToString("0000000000.00000") + ")";

                cmdDB2

                       = new iDB2Command(cmd);

                cmdDB2.Connection = ConnDB2;

                cmdDB2.ExecuteNonQuery();

                storedProcedure = wcaLibrary + ".PROMOUSERR";

                cmdDB2

           = new iDB2Command(storedProcedure);

                cmdDB2.Connection = ConnDB2;

                cmdDB2.CommandType = CommandType.StoredProcedure;

                //Add parameters

                cmdDB2

                  .Parameters.Add("@CUSTOMER", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@CUSTOMER"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@CUSTOMER"].Value = request.id;

                cmdDB2

  .Parameters.Add("@PASSWORD", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@PASSWORD"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@PASSWORD"].Value = request.password;

                cmdDB2

  .Parameters.Add("@STATUS", iDB2DbType.iDB2Char, 3);

                cmdDB2

                  .Parameters["@STATUS"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@STATUS"].Value = "null";

                cmdDB2

               .ExecuteNonQuery();

                // If the DB2 call fails, the caller gets a fault.
                Status = cmdDB2.Parameters["@STATUS"].Value.ToString();

            }
            catch (iDB2Exception)
            {
                // Passes the DB2 exception on unchanged; the finally still closes the connection.
                throw;
            }
            finally
            {
                ConnDB2.Close();
            }

            // Same order as getProduct: an id without a password gives 105 before the version is
            // looked at.
            if (request.id == null && request.password == null)
                resp.ErrorMessage = ErrorMsg110;
            else
                if (request.id != null && request.password == null)
                    resp.ErrorMessage = ErrorMsg105;
                else
                    if (request.wsVersion != "1.0.0")
                        resp.ErrorMessage = ErrorMsg115;
                    else if (Status == "100")
                        resp.ErrorMessage = ErrorMsg100;
                    else if (Status == "105")
                        resp.ErrorMessage = ErrorMsg105;
                    else if (Status == "005")
                    {
                        // Create connection strings for SQL 
                        string sqlConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SQLTest_ConnectionString"].ConnectionString;
                        // Opened only on the "005" path, after the DB2 connection has been closed.
                        SqlConnection SQLconnection = new SqlConnection(sqlConn);

                        // The filter keeps rows updated at or after the timestamp.
                        string SPHeader = "SELECT PrimaryCategory,ItemNumber FROM " +
                        "Brivodor_Prod.dbo.Product_Details WHERE LastUpdate >= @changeTimeStamp ORDER BY PrimaryCategory";

                        // Execute SPHeadr query
                        SQLconnection.Open();
                        SqlCommand SQLcommand = new SqlCommand(SPHeader, SQLconnection);
                        // A null timestamp is sent as DBNull, and in SQL a comparison with NULL is
                        // never true, so that case returns no rows.
                        SQLcommand.Parameters.AddWithValue("@changeTimeStamp", (object)request.changeTimeStamp ?? DBNull.Value);
                        SqlDataReader SQLReader = SQLcommand.ExecuteReader();

                        // Rows arrive grouped by PrimaryCategory because of the ORDER BY; the
                        // query states no order for items within a category.
                        while (SQLReader.Read())
                        {
                            arrListCatID.Add(SQLReader[0].ToString());
                            arrListPartID.Add(SQLReader[1].ToString());
                        }

                        SQLReader.Close();
                        SQLconnection.Close();

                        // Sized to the row count, so the loop fills every slot.
                        ProductDateModified[] ProductDateModifiedArray = new ProductDateModified[arrListCatID.Count];

                        // Send out CatID and PartID
                        for (int i = 0; i < arrListCatID.Count; i++)
                        {
                            ProductDateModified ProductDateModified = new ProductDateModified();
                            ProductDateModified.productId = arrListCatID[i].ToString();
                            ProductDateModified.partId = arrListPartID[i].ToString();

                            ProductDateModifiedArray[i] = ProductDateModified;
                            // Assigned inside the loop, so with zero rows the loop never runs and
                            // ProductDateModifiedArray stays unset instead of empty.
                            resp.ProductDateModifiedArray = ProductDateModifiedArray;
                        }
                    }

            // Returns either an error, the list of changed parts, or neither when the status text
            // is something other than the three expected codes.
            return resp;
        }

        /// <summary>
        /// Lists every part whose Status is 'Clearance', each paired with its primary category as
        /// productId, after the same DB2 credential call and check order as getProduct. No request
        /// field other than the credentials and wsVersion affects the result.
        /// </summary>
        public GetProductCloseOutResponse getProductCloseOut(GetProductCloseOutRequest request)
        {
            GetProductCloseOutResponse resp = new GetProductCloseOutResponse();
            ErrorMessage ErrorMsg100 = new ErrorMessage { code = 100, description = "Customer ID not found" };
            ErrorMessage ErrorMsg105 = new ErrorMessage { code = 105, description = "Authentication Credentials failed" };
            ErrorMessage ErrorMsg110 = new ErrorMessage { code = 110, description = "Authentication Credentials required" };
            ErrorMessage ErrorMsg115 = new ErrorMessage { code = 115, description = "wsVersion not found" };
            

            string xaLibrary = ConfigurationManager.AppSettings["XALibrary"];
            string wcLibrary = ConfigurationManager.AppSettings["WCLibrary"];
            string wcaLibrary = ConfigurationManager.AppSettings["WCALibrary"];
            string environment = ConfigurationManager.AppSettings["Environment"];
            string linkServer = ConfigurationManager.AppSettings["LinkServer"];

            string Status = null;

            ArrayList arrListPartID = new ArrayList();
            ArrayList arrListCatID = new ArrayList();

            iDB2Connection ConnDB2 = new iDB2Connection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["PROD_ConnectionString"].ConnectionString);

            iDB2Command cmdDB2 = null;
            string storedProcedure = null;

            try
            {

                // Same CL command and credential procedure call as getProduct.
                ConnDB2.Open();
                string completeCommand = "call QGPL/WASC000 Parm('" + environment + "')";

                int len = completeCommand.Length;
                string cmd = "CALL QSYS.QCMDEXC ('" + completeCommand.Replace("'", "''") + "', " + len.ToString("0000000000.00000") + ")";

                cmdDB2

                       = new iDB2Command(cmd);

                cmdDB2.Connection = ConnDB2;

                cmdDB2.ExecuteNonQuery();

                storedProcedure = wcaLibrary + ".PROMOUSERR";

                cmdDB2

           = new iDB2Command(storedProcedure);

                cmdDB2.Connection = ConnDB2;

                cmdDB2.CommandType = CommandType.StoredProcedure;

                //Add parameters

                cmdDB2

                  .Parameters.Add("@CUSTOMER", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@CUSTOMER"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@CUSTOMER"].Value = request.id;

                cmdDB2

  .Parameters.Add("@PASSWORD", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@PASSWORD"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@PASSWORD"].Value = request.password;

                cmdDB2

  .Parameters.Add("@STATUS", iDB2DbType.iDB2Char, 3);

                cmdDB2

                  .Parameters["@STATUS"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@STATUS"].Value = "null";

                cmdDB2

               .ExecuteNonQuery();

                // If the DB2 call fails, the caller gets a fault.
                Status = cmdDB2.Parameters["@STATUS"].Value.ToString();

            }
            catch (iDB2Exception)
            {
                // Passes the DB2 exception on unchanged; the finally still closes the connection.
                throw;
            }
            finally
            {
                ConnDB2.Close();
            }

            // Same check order as getProduct; only status "005" reaches the clearance query.
            if (request.id == null && request.password == null)
                resp.ErrorMessage = ErrorMsg110;
            else
                if (request.id != null && request.password == null)
                    resp.ErrorMessage = ErrorMsg105;
                else
                    if (request.wsVersion != "1.0.0")
                        resp.ErrorMessage = ErrorMsg115;
                    else if (Status == "100")
                        resp.ErrorMessage = ErrorMsg100;
                    else if (Status == "105")
                        resp.ErrorMessage = ErrorMsg105;
                    else if (Status == "005")
                    {
                        // Create connection strings for SQL 
                        string sqlConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SQLTest_ConnectionString"].ConnectionString;
                        SqlConnection SQLconnection = new SqlConnection(sqlConn);

                        // The status text is a literal in the query, so no parameters are needed;
                        // whether case matters in that comparison depends on the column's
                        // collation.
                        string SPHeader = "SELECT PrimaryCategory,ItemNumber FROM " + 
                            "Brivodor_Prod.dbo.Product_Details WHERE Status = 'Clearance' ORDER BY PrimaryCategory";

                        // Execute SPHeadr query
                        SQLconnection.Open();
                        SqlCommand SQLcommand = new SqlCommand(SPHeader, SQLconnection);
                        // Executed with no parameters, so the result depends only on the table's
                        // contents.
                        SqlDataReader SQLReader = SQLcommand.ExecuteReader();

                        while (SQLReader.Read())
                        {
                            arrListCatID.Add(SQLReader[0].ToString());

                            arrListPartID.Add(SQLReader[1].ToString());
                        }

                        SQLReader.Close();
                        SQLconnection.Close();

                        // Sized to the row count, with the two lists indexed together.
                        ProductCloseOut[] ProductCloseOutArray = new ProductCloseOut[arrListCatID.Count];

                        // Send out CatID and PartID
                        for (int i = 0; i < arrListCatID.Count; i++)
                        {
                            ProductCloseOut ProductCloseOut = new ProductCloseOut();
                            ProductCloseOut.productId = arrListCatID[i].ToString();
                            ProductCloseOut.partId = arrListPartID[i].ToString();

                            ProductCloseOutArray[i] = ProductCloseOut;
                            // As in getProductDateModified, with no clearance parts the response
                            // array is never assigned.
                            resp.ProductCloseOutArray = ProductCloseOutArray;
                        }
                    }

            // Returns either an error, the clearance list, or neither when the status text is
            // something other than the three expected codes.
            return resp;
        }

        /// <summary>
        /// Pairs product ids with part ids. With productId alone it lists the parts in that primary
        /// category, and with partId alone it lists the categories recorded for that part. Neither
        /// id gives error 125; both ids give no pairs and no error.
        /// </summary>
        public GetProductSellableResponse getProductSellable(GetProductSellableRequest request)
        {
            GetProductSellableResponse resp = new GetProductSellableResponse();
            ErrorMessage ErrorMsg100 = new ErrorMessage { code = 100, description = "Customer ID not found" };
            ErrorMessage ErrorMsg105 = new ErrorMessage { code = 105, description = "Authentication Credentials failed" };
            ErrorMessage ErrorMsg110 = new ErrorMessage { code = 110, description = "Authentication Credentials required" };
            ErrorMessage ErrorMsg115 = new ErrorMessage { code = 115, description = "wsVersion not found" };
            // Two messages share code 125: one refuses requests for items that are not sellable,
            // and the other refuses requests that name neither id.
            ErrorMessage ErrorMsg125a = new ErrorMessage { code = 125, description = "Not Supported: Inactive Status is not Available" };
            ErrorMessage ErrorMsg125b = new ErrorMessage { code = 125, description = "Not Supported: productId or partId is Required" };
            ErrorMessage ErrorMsg130 = new ErrorMessage { code = 130, description = "Product ID not found"};
            ErrorMessage ErrorMsg140 = new ErrorMessage { code = 140, description = "Part ID not found" };

            string xaLibrary = ConfigurationManager.AppSettings["XALibrary"];
            string wcLibrary = ConfigurationManager.AppSettings["WCLibrary"];
            string wcaLibrary = ConfigurationManager.AppSettings["WCALibrary"];
            string environment = ConfigurationManager.AppSettings["Environment"];
            string linkServer = ConfigurationManager.AppSettings["LinkServer"];
       
            string Status = null;

            ArrayList arrListPartID = new ArrayList();
            ArrayList arrListCatID = new ArrayList();

            iDB2Connection ConnDB2 = new iDB2Connection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["PROD_ConnectionString"].ConnectionString);

            iDB2Command cmdDB2 = null;
            string storedProcedure = null;

            try
            {

                // Same CL command and credential procedure call as getProduct.
                ConnDB2.Open();
                string completeCommand = "call QGPL/WASC000 Parm('" + environment + "')";

                int len = completeCommand.Length;
                string cmd = "CALL QSYS.QCMDEXC ('" + completeCommand.Replace("'", "''") + "', " + len.ToString("0000000000.00000") + ")";

                cmdDB2

                       = new iDB2Command(cmd);

                cmdDB2.Connection = ConnDB2;

                cmdDB2.ExecuteNonQuery();

                storedProcedure = wcaLibrary + ".PROMOUSERR";

                cmdDB2

           = new iDB2Command(storedProcedure);

                cmdDB2.Connection = ConnDB2;

                cmdDB2.CommandType = CommandType.StoredProcedure;

                //Add parameters

                cmdDB2

                  .Parameters.Add("@CUSTOMER", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@CUSTOMER"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@CUSTOMER"].Value = request.id;

                cmdDB2

  .Parameters.Add("@PASSWORD", iDB2DbType.iDB2Char, 20);

                cmdDB2

                  .Parameters["@PASSWORD"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@PASSWORD"].Value = request.password;

                cmdDB2

  .Parameters.Add("@STATUS", iDB2DbType.iDB2Char, 3);

                cmdDB2

                  .Parameters["@STATUS"].Direction = ParameterDirection.InputOutput;

                cmdDB2

                  .Parameters["@STATUS"].Value = "null";

                cmdDB2

               .ExecuteNonQuery();

                // If the DB2 call fails, the caller gets a fault.
                Status = cmdDB2.Parameters["@STATUS"].Value.ToString();

            }
            catch (iDB2Exception)
            {
                // Passes the DB2 exception on unchanged; the finally still closes the connection.
                throw;
            }
            finally
            {
                ConnDB2.Close();
            }
            
            // Same order as the other methods, with one extra step: status "005" with isSellable
            // equal to false gives the first 125 message before the ids are looked at.
            if (request.id == null && request.password == null)
                resp.ErrorMessage = ErrorMsg110;
            else
                if (request.id != null && request.password == null)
                    resp.ErrorMessage = ErrorMsg105;
                else
                    if (request.wsVersion != "1.0.0")
                        resp.ErrorMessage = ErrorMsg115;
                    else if (Status == "100")
                        resp.ErrorMessage = ErrorMsg100;
                    else if (Status == "105")
                        resp.ErrorMessage = ErrorMsg105;
                    else if (Status == "005" && request.isSellable == false)
                    {
                        // Only a value equal to false takes this branch; true goes on to the
                        // lookup, and so would null if the field allows it.
                        resp.ErrorMessage = ErrorMsg125a;

                    }
                    else if (Status == "005")
                    {
                        // Neither id gives the second 125 message; when both are set, neither
                        // branch below runs and the response carries no error and no array.
                        if (request.productId == null && request.partId == null)
                        {
                            resp.ErrorMessage = ErrorMsg125b;
                        }
                        else
                        {
                            // Create connection strings for SQL 
                            string sqlConn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SQLTest_ConnectionString"].ConnectionString;
                            // Created before the branch test but opened only inside whichever
                            // branch runs.
                            SqlConnection SQLconnection = new SqlConnection(sqlConn);

                            if (request.productId != null && request.partId == null)
                            {
                                // Query ---- PartID vs. CatID ----
                                // The productId must equal the primary category.
                                string SPHeader = "SELECT ItemNumber FROM Brivodor_Prod.dbo.Product_Details WHERE PrimaryCategory = @productId";

                                //Execute SPHeadr query
                                SQLconnection.Open();
                                SqlCommand SQLcommand = new SqlCommand(SPHeader, SQLconnection);
                                // The productId is compared with PrimaryCategory, the same value
                                // getProduct reports as productId.
                                SQLcommand.Parameters.AddWithValue("@productId", request.productId);
                                SqlDataReader SQLReader = SQLcommand.ExecuteReader();

                                while (SQLReader.Read())
                                {
                                    // Each matching item number becomes one pair with the
                                    // requested productId.
                                    arrListPartID.Add(SQLReader[0].ToString());
                                }

                                SQLReader.Close();
                                SQLconnection.Close();

                                // Sized to the number of parts found, so the loop fills every
                                // slot.
                                ProductSellable[] ProductSellableArray = new ProductSellable[arrListPartID.Count];

                                //Send out CatID and PartID
                                for (int i = 0; i < arrListPartID.Count; i++)
                                {
                                    ProductSellable ProductSellable = new ProductSellable();
                                    ProductSellable.productId = request.productId;
                                    ProductSellable.partId = arrListPartID[i].ToString();

                                    ProductSellableArray[i] = ProductSellable;
                                    // Assigned inside the loop, so a productId with no parts
                                    // leaves the array unset.
                                    resp.ProductSellableArray = ProductSellableArray;
                                }
                            }
                            else if (request.productId == null && request.partId != null)
                            {
                                // Query ---- PartID vs. CatID ---- 
                                string SPHeader = "SELECT PrimaryCategory FROM Brivodor_Prod.dbo.Product_Details WHERE ItemNumber = @partId";

                                //Execute SPHeadr query
                                SQLconnection.Open();
                                // Looks up the primary category of the single requested item
                                // number.
                                SqlCommand SQLcommand = new SqlCommand(SPHeader, SQLconnection);
                                SQLcommand.Parameters.AddWithValue("@partId", request.partId);
                                SqlDataReader SQLReader = SQLcommand.ExecuteReader();

                                while (SQLReader.Read())
                                {
                                    // Each matching row yields its own pair, so a part listed in
                                    // several rows appears once per row.
                                    arrListCatID.Add(SQLReader[0].ToString());
                                }

                                SQLReader.Close();
                                SQLconnection.Close();

                                // Sized to the number of category rows found.
                                ProductSellable[] ProductSellableArray = new ProductSellable[arrListCatID.Count];

                                //Send out CatID and PartID
                                for (int i = 0; i < arrListCatID.Count; i++)
                                {
                                    ProductSellable ProductSellable = new ProductSellable();
                                    ProductSellable.productId = arrListCatID[i].ToString();
                                    ProductSellable.partId = request.partId;

                                    ProductSellableArray[i] = ProductSellable;
                                    // An unknown partId returns no pairs and no error, whereas
                                    // getProduct reports 140 for the same input.
                                    resp.ProductSellableArray = ProductSellableArray;
                                }
                            }
                        }
                    }

            // Returns an error, the pairs found, or neither when both ids were sent or the status
            // text is something other than the expected codes.
            return resp;
        }
    }
}

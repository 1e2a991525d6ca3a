// Stand-in for the game's own web API and its payment pages (no network here): internet check, current IP, file upload, OTP, payments, withdrawals, transaction history and the legacy login/register.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using PlayFab;

public static partial class WebServiceStandIn
{
    const int PageSize = 10;
    static readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();

    /// <summary>The bytes of a file the upload service stored, by the URL it answered with (null if none).</summary>
    public static byte[] GetUploadedFile(string url)
    {
        lock (uploads)
        {
            byte[] b;
            return uploads.TryGetValue(url.Substring(url.LastIndexOf('/') + 1), out b) ? b : null;
        }
    }

    /// <summary>Forgets the uploaded files (tests). Payments and withdrawals live in PlayFabBackend's state.</summary>

    static Response GameApi(Request r)
    {
        switch (r.path)
        {
            case "/api/internetcheck": return Json(200, new { code = 200, message = "ok" });
            case "/currentip": return Json(200, new { code = 200, success = IPAddress.Loopback.ToString() });
            case "/api/fileupload": return FileUpload(r);
            case "/api/validatemobile": return Json(200, new { code = 200, success = PlayFabBackend.IsMobileRegistered(r["phone"]) ? 1 : 0 });
            case "/api/generateotp":
                if (string.IsNullOrWhiteSpace(r["EmailMobile"])) return Json(200, new { code = 201, status = "Mobile number or email is required" });
                PlayFabBackend.SendOtp(r["EmailMobile"], r["IsMobileOtp"] != "0");
                return Json(200, new { code = 200, status = "OTP sent" });
            case "/api/validateotp":
                return PlayFabBackend.CheckOtp(r["EmailMobile"], r["OtpVal"])
                    ? Json(200, new { code = 200, status = "OTP verified" })
                    : Json(200, new { code = 201, status = "OTP invalid" });
            case "/api/payment/collect": return Collect(r);
            case "/api/payment/status": return PaymentStatus(r["paymentToken"] ?? r["pId"]);
            case "/api/payment/withdraw": return Withdraw(r);
            case "/api/payment/transactions": return Transactions(r);
            case "/api/login": return LegacyLogin(r);
            case "/api/register": return LegacyRegister(r);
        }
        if (r.path.StartsWith("/uploads/") && r.method == "GET")
        {
            byte[] file = GetUploadedFile(r.path);
            return file == null ? new Response { code = 404, text = "Not Found", error = "Not Found" } : new Response { code = 200, data = file };
        }
        return null;
    }

    // ---- file upload: form fields PlayfabID, filename (the image as base64 text, or a file part) and type ----
    static Response FileUpload(Request r)
    {
        byte[] file = r.files.Values.FirstOrDefault();
        if (file == null && !string.IsNullOrWhiteSpace(r["filename"]))
        {
            try { file = Convert.FromBase64String(r["filename"]); }
            catch (FormatException) { return Json(200, new { code = 201, message = "The file is not valid base64 data" }); }
        }
        if (file == null || file.Length == 0) return Json(200, new { code = 201, message = "No file received" });
        if (PlayFabBackend.FindAccount(r["PlayfabID"] ?? "") == null) return Json(200, new { code = 201, message = "Unknown player" });
        bool png = file.Length > 3 && file[1] == 'P' && file[2] == 'N' && file[3] == 'G';
        string name = (r["type"] ?? "FILE") + "_" + r["PlayfabID"] + "_" + Guid.NewGuid().ToString("N").Substring(0, 12) + (png ? ".png" : ".jpg");
        lock (uploads) uploads[name.ToLowerInvariant()] = file;
        string url = r.uri.Scheme + "://" + r.uri.Host + "/uploads/" + name.ToLowerInvariant();
        return Json(200, new { code = 200, success = url, message = "File uploaded" });
    }

    // ---- payments: collect records an unpaid deposit and reports its state; nothing here pays ----
    static Response Collect(Request r)
    {
        string token = r["paymentToken"];
        double amount = Amount(r["amount"]);
        if (string.IsNullOrEmpty(token) || amount <= 0 || PlayFabBackend.FindAccount(r["uniqueId"] ?? "") == null)
            return Json(200, new { message = "payment-result", isSuccess = false, eDesc = "Invalid payment request", pId = "", oId = token ?? "" });
        var payment = PlayFabBackend.FindPayment(token);
        if (payment == null)
            PlayFabBackend.RecordPayment("Deposit", r["uniqueId"], token, amount, r["email"], r["phone"], r["name"], null);
        else if (payment.Status == "paid")   // only a test marks a payment paid
            return Json(200, new { message = "payment-result", isSuccess = true, eDesc = "", pId = payment.Id, oId = token });
        return Json(200, new { message = "payment-result", isSuccess = false, eDesc = "Payment not completed", pId = "", oId = token });
    }

    static Response PaymentStatus(string tokenOrId)
    {
        var t = string.IsNullOrEmpty(tokenOrId) ? null : PlayFabBackend.FindPayment(tokenOrId);
        if (t == null) return Json(200, new { code = 201, message = "Payment not found" });
        return Json(200, new { code = 200, success = new { paymentToken = t.PaymentToken, transaction_id = t.Id, amount = Num(t.Amount), status = t.Status } });
    }

    static Response Withdraw(Request r)
    {
        double amount = Amount(r["amount"]);
        if (amount <= 0 || string.IsNullOrEmpty(r["BankDetails"]) || PlayFabBackend.FindAccount(r["uniqueId"] ?? "") == null)
            return Json(200, new { code = 201, message = "Invalid withdraw request" });
        var t = PlayFabBackend.RecordPayment("Withdraw", r["uniqueId"], r["paymentToken"], amount, r["email"], r["phone"], r["name*"] ?? r["name"], r["BankDetails"]);
        if (t == null) return Json(200, new { code = 201, message = "Insufficient winning balance" });
        return Json(200, new { code = 200, message = "Withdraw request received", success = new { transaction_id = t.Id, amount = Num(t.Amount), status = t.Status } });
    }

    static string StatusText(string status)
    {
        return status == "paid" ? "Success" : status == "failed" ? "Failed" : "Pending";
    }

    // ---- transaction history: newest first, PageSize a page, ?page=N ----
    static Response Transactions(Request r)
    {
        if (PlayFabBackend.FindAccount(r["uniqueId"] ?? "") == null) return Json(200, new { code = 201, message = "Unknown player" });
        var all = PlayFabBackend.TransactionsOf(r["uniqueId"]);
        int last = Math.Max(1, (all.Count + PageSize - 1) / PageSize);
        int page;
        if (!int.TryParse(r["page"], out page) || page < 1) page = 1;
        string baseUrl = r.uri.Scheme + "://" + r.uri.Host + r.uri.AbsolutePath;
        var rows = all.Skip((page - 1) * PageSize).Take(PageSize).Select(t => new
        {
            transaction_id = t.Id,
            transaction_amount = Num(t.Amount),
            trans_type = t.Type,
            transaction_date = t.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            transaction_status = StatusText(t.Status)
        }).ToList();
        return Json(200, new
        {
            code = 200,
            success = new
            {
                current_page = page,
                data = rows,
                per_page = PageSize,
                total = all.Count,
                last_page = last,
                next_page_url = page < last ? baseUrl + "?page=" + (page + 1) : null,
                prev_page_url = page > 1 ? baseUrl + "?page=" + (page - 1) : null
            }
        });
    }

    // ---- the payment gateway of the demo checkout: same records ----
    static Response PaymentGateway(Request r)
    {
        if (r.path == "/razorpay/collect") return Collect(r);
        if (r.path == "/razorpay/paystatus") return PaymentStatus(r["pId"]);
        return null;
    }

    // ---- legacy REST login and register against the PlayFab stand-in's accounts ----
    static object UserData(PlayFabBackend.Account a, string dateOfBirth)
    {
        Func<string, double> bal = key => Amount(PlayFabBackend.GetUserDataValue(a.PlayFabId, key, true));
        return new
        {
            id = a.PlayFabId,
            username = a.DisplayName,
            email = a.Email,
            mobile = a.Username,
            profile_pic = a.AvatarUrl ?? "",
            date_of_birth = dateOfBirth ?? PlayFabBackend.GetUserDataValue(a.PlayFabId, "DateOfBirth") ?? "",
            my_referral_code = a.PlayFabId,
            referred_by_code = PlayFabBackend.GetUserDataValue(a.PlayFabId, "ReferredBy") ?? "",
            access_token = Guid.NewGuid().ToString("N"),
            last_login = (a.LastLogin ?? a.Created).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            status = a.Banned ? "blocked" : "active",
            active = a.Banned ? 0 : 1,
            wallet_info = new
            {
                id = a.PlayFabId,
                fun_chips = bal("SilverVal"),
                in_play_fun_chips = 0,
                real_chips_deposit = bal("GoldDepositVal"),
                in_play_real_chips = 0,
                real_chips_withdrawal = bal("GoldWinningVal"),
                on_hold_real_chips_withdrawal = 0,
                total_bonus = bal("GoldBonusVal"),
                total_cash_balance = bal("GoldDepositVal") + bal("GoldWinningVal") + bal("GoldBonusVal")
            }
        };
    }

    static Response LegacyLogin(Request r)
    {
        var a = PlayFabBackend.CheckPassword(r["username"], r["password"]);
        if (a == null) return Json(200, new { status = "invalid", message = "Invalid username or password" });
        return Json(200, new { status = "valid", message = "Login successful", data = UserData(a, null) });
    }

    static Response LegacyRegister(Request r)
    {
        string error;
        var a = PlayFabBackend.RegisterAccount(r["username"], r["mobile"], r["email"], r["password"], out error);
        if (a == null) return Json(200, new { status = "invalid", message = error });
        if (!string.IsNullOrEmpty(r["date_of_birth"])) PlayFabBackend.SetUserData(a.PlayFabId, "DateOfBirth", r["date_of_birth"]);
        return Json(200, new { status = "valid", message = "Registration successful", data = UserData(a, r["date_of_birth"]) });
    }
}

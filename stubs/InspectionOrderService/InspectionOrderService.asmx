<%@ WebService Language="C#" Class="InspectionOrderServiceStub.InspectionOrderService, InspectionOrderService" %>

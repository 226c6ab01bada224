<%@ WebService Class="WSCommunicator.SL.SampleService" %>
